using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using GetWordLib;

namespace TurkishDictionary
{
	/// <summary>
	/// The meaning window: shows the captured word with its meaning, and opens the settings.
	/// </summary>
	public class MainWindow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox meaningTextBox;
		private System.Windows.Forms.Button settingsButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private GetWord getWord = null;
		/// <summary>
		/// Kept in a field so that the callback lives as long as the capture object holds it.
		/// </summary>
		private GetWord.NotifyCallBack captureReadyCallback = null;
		private CultureInfo turkish = new CultureInfo("tr-TR");
		/// <summary>
		/// The word list, keyed by the word in Turkish lower case.
		/// </summary>
		private Dictionary<string, string> words = new Dictionary<string, string>();

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.meaningTextBox = new System.Windows.Forms.TextBox();
			this.settingsButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// meaningTextBox
			// 
			this.meaningTextBox.Location = new System.Drawing.Point(12, 12);
			this.meaningTextBox.Multiline = true;
			this.meaningTextBox.Name = "meaningTextBox";
			this.meaningTextBox.ReadOnly = true;
			this.meaningTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.meaningTextBox.Size = new System.Drawing.Size(320, 120);
			this.meaningTextBox.TabIndex = 0;
			// 
			// settingsButton
			// 
			this.settingsButton.Location = new System.Drawing.Point(257, 142);
			this.settingsButton.Name = "settingsButton";
			this.settingsButton.Size = new System.Drawing.Size(75, 23);
			this.settingsButton.TabIndex = 1;
			this.settingsButton.Text = "Settings";
			this.settingsButton.UseVisualStyleBackColor = true;
			this.settingsButton.Click += new System.EventHandler(this.settingsButton_Click);
			// 
			// MainWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(344, 177);
			this.Controls.Add(this.settingsButton);
			this.Controls.Add(this.meaningTextBox);
			this.Name = "MainWindow";
			this.Text = "Turkish Dictionary";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public MainWindow()
		{
			InitializeComponent();

			// One "word<TAB>meaning" a line, beside the program.
			foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dictionary.txt"), Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				words[parts[0].ToLower(turkish)] = parts[1];
			}

			getWord = new GetWord();
			captureReadyCallback = new GetWord.NotifyCallBack(this.CaptureReady);
			getWord.SetCaptureReadyCallback(captureReadyCallback);
		}

		/// <summary>
		/// The word-capture object, made once with the window.
		/// </summary>
		public GetWord GetWordInstance()
		{
			return getWord;
		}

		/// <summary>
		/// Called by the capture library when the hotkey is pressed; wParam holds the screen point
		/// as x | (y << 16).
		/// </summary>
		private int CaptureReady(int wParam, int lParam)
		{
			string text;
			int cursor;
			if (!getWord.GetString(wParam & 0xFFFF, wParam >> 16, out text, out cursor) || cursor < 0 || cursor >= text.Length || !Char.IsLetter(text[cursor]))
			{
				return 0;
			}

			// The word is the run of letters around the cursor.
			int start = cursor;
			while (start > 0 && Char.IsLetter(text[start - 1]))
			{
				start--;
			}
			int end = cursor;
			while (end < text.Length && Char.IsLetter(text[end]))
			{
				end++;
			}
			string word = text.Substring(start, end - start);

			string meaning;
			if (!words.TryGetValue(word.ToLower(turkish), out meaning))
			{
				meaning = "Not found in the word list.";
			}
			meaningTextBox.Text = word + Environment.NewLine + meaning;
			return 1;
		}

		private void settingsButton_Click(object sender, System.EventArgs e)
		{
			SettingsWindow settingsWindow = new SettingsWindow();
			settingsWindow.ShowDialog();
		}

		[STAThread]
		static void Main()
		{
			MainWindow mainWindow = new MainWindow();
			Settings.MainWindow = mainWindow;
			Settings.DeserializeAndApply();
			Application.Run(mainWindow);
		}
	}
}

/*
 * Dialog that shows the current values from Settings and lets the user pick a modifier key and a
 * mouse button for the hotkey. On OK it hands everything to Settings.ApplyAndSerialize, which
 * applies and saves it; Cancel closes without changes. Hotkey values are bit values, and combo box
 * index i stands for the value 2^i.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TurkishDictionary
{
	public class SettingsWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// Same values as in Settings; the combo box item order below must follow their bit order.
		/// </summary>
		const int MOD_ALT = 0x0001;
		const int MOD_CONTROL = 0x0002;
		const int MOD_SHIFT = 0x0004;
		const int MOD_WIN = 0x0008;

		const int VK_LBUTTON = 0x1;
		const int VK_RBUTTON = 0x2;
		const int VK_MBUTTON = 0x4;

		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.CheckBox startWithWindowsCheckbox;
		private System.Windows.Forms.CheckBox alwaysOnTopCheckbox;
		private System.Windows.Forms.ComboBox hotkeySelectKeyboard;
		private System.Windows.Forms.ComboBox hotkeySelectMouse;
		private System.Windows.Forms.Label hotkeyKeyboardLabel;
		private System.Windows.Forms.Label hotkeyMouseLabel;
		private System.Windows.Forms.Label hotkeyTitleLabel;
		private System.Windows.Forms.Label hotkeyPlusLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Disposes designer components only when called from Dispose, not from the finalizer.
		/// </summary>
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsWindow));
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.titleLabel = new System.Windows.Forms.Label();
			this.startWithWindowsCheckbox = new System.Windows.Forms.CheckBox();
			this.alwaysOnTopCheckbox = new System.Windows.Forms.CheckBox();
			this.hotkeySelectKeyboard = new System.Windows.Forms.ComboBox();
			this.hotkeySelectMouse = new System.Windows.Forms.ComboBox();
			this.hotkeyKeyboardLabel = new System.Windows.Forms.Label();
			this.hotkeyMouseLabel = new System.Windows.Forms.Label();
			this.hotkeyTitleLabel = new System.Windows.Forms.Label();
			this.hotkeyPlusLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(93, 200);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(183, 200);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// titleLabel
			// 
			this.titleLabel.AutoSize = true;
			this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
			this.titleLabel.Location = new System.Drawing.Point(67, 20);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(211, 18);
			this.titleLabel.TabIndex = 2;
			this.titleLabel.Text = "Turkish Dictionary Settings";
			// 
			// startWithWindowsCheckbox
			// 
			this.startWithWindowsCheckbox.AutoSize = true;
			this.startWithWindowsCheckbox.Location = new System.Drawing.Point(28, 56);
			this.startWithWindowsCheckbox.Name = "startWithWindowsCheckbox";
			this.startWithWindowsCheckbox.Size = new System.Drawing.Size(230, 17);
			this.startWithWindowsCheckbox.TabIndex = 4;
			this.startWithWindowsCheckbox.Text = "Start Turkish Dictionary at Windows startup";
			this.startWithWindowsCheckbox.UseVisualStyleBackColor = true;
			// 
			// alwaysOnTopCheckbox
			// 
			this.alwaysOnTopCheckbox.AutoSize = true;
			this.alwaysOnTopCheckbox.Location = new System.Drawing.Point(28, 80);
			this.alwaysOnTopCheckbox.Name = "alwaysOnTopCheckbox";
			this.alwaysOnTopCheckbox.Size = new System.Drawing.Size(249, 17);
			this.alwaysOnTopCheckbox.TabIndex = 5;
			this.alwaysOnTopCheckbox.Text = "Keep meaning window on top of other windows";
			this.alwaysOnTopCheckbox.UseVisualStyleBackColor = true;
			// 
			// hotkeySelectKeyboard
			// 
			this.hotkeySelectKeyboard.FormattingEnabled = true;
			this.hotkeySelectKeyboard.Location = new System.Drawing.Point(28, 153);
			this.hotkeySelectKeyboard.Name = "hotkeySelectKeyboard";
			this.hotkeySelectKeyboard.Size = new System.Drawing.Size(128, 21);
			this.hotkeySelectKeyboard.TabIndex = 6;
			// 
			// hotkeySelectMouse
			// 
			this.hotkeySelectMouse.FormattingEnabled = true;
			this.hotkeySelectMouse.Location = new System.Drawing.Point(199, 152);
			this.hotkeySelectMouse.Name = "hotkeySelectMouse";
			this.hotkeySelectMouse.Size = new System.Drawing.Size(119, 21);
			this.hotkeySelectMouse.TabIndex = 7;
			// 
			// hotkeyKeyboardLabel
			// 
			this.hotkeyKeyboardLabel.AutoSize = true;
			this.hotkeyKeyboardLabel.Location = new System.Drawing.Point(28, 134);
			this.hotkeyKeyboardLabel.Name = "hotkeyKeyboardLabel";
			this.hotkeyKeyboardLabel.Size = new System.Drawing.Size(52, 13);
			this.hotkeyKeyboardLabel.TabIndex = 8;
			this.hotkeyKeyboardLabel.Text = "Keyboard";
			// 
			// hotkeyMouseLabel
			// 
			this.hotkeyMouseLabel.AutoSize = true;
			this.hotkeyMouseLabel.Location = new System.Drawing.Point(196, 134);
			this.hotkeyMouseLabel.Name = "hotkeyMouseLabel";
			this.hotkeyMouseLabel.Size = new System.Drawing.Size(39, 13);
			this.hotkeyMouseLabel.TabIndex = 9;
			this.hotkeyMouseLabel.Text = "Mouse";
			// 
			// hotkeyTitleLabel
			// 
			this.hotkeyTitleLabel.AutoSize = true;
			this.hotkeyTitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
			this.hotkeyTitleLabel.Location = new System.Drawing.Point(28, 113);
			this.hotkeyTitleLabel.Name = "hotkeyTitleLabel";
			this.hotkeyTitleLabel.Size = new System.Drawing.Size(53, 13);
			this.hotkeyTitleLabel.TabIndex = 10;
			this.hotkeyTitleLabel.Text = "Hotkeys";
			// 
			// hotkeyPlusLabel
			// 
			this.hotkeyPlusLabel.AutoSize = true;
			this.hotkeyPlusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
			this.hotkeyPlusLabel.Location = new System.Drawing.Point(170, 160);
			this.hotkeyPlusLabel.Name = "hotkeyPlusLabel";
			this.hotkeyPlusLabel.Size = new System.Drawing.Size(14, 13);
			this.hotkeyPlusLabel.TabIndex = 11;
			this.hotkeyPlusLabel.Text = "+";
			// 
			// SettingsWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(344, 249);
			this.Controls.Add(this.hotkeyPlusLabel);
			this.Controls.Add(this.hotkeyTitleLabel);
			this.Controls.Add(this.hotkeyMouseLabel);
			this.Controls.Add(this.hotkeyKeyboardLabel);
			this.Controls.Add(this.hotkeySelectMouse);
			this.Controls.Add(this.hotkeySelectKeyboard);
			this.Controls.Add(this.alwaysOnTopCheckbox);
			this.Controls.Add(this.startWithWindowsCheckbox);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "SettingsWindow";
			this.ShowInTaskbar = false;
			this.Text = "Settings Window";
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public SettingsWindow()
		{
			InitializeComponent();

			// Items must be added before PopulateWithCurrentSettings sets SelectedIndex, or any
			// index would be out of range.
			LoadComboBoxes();
			PopulateWithCurrentSettings();
		}

		// Populate the dropdowns
		private void LoadComboBoxes()
		{
			// Order matters: indexes 0, 1, 2, 3 map to values 1, 2, 4, 8.
			string[] keysArray = { "Alt", "Ctrl", "Shift", "Window" };
			string[] mouseArray = { "Left Click", "Right Click", "Middle Click" };

			this.hotkeySelectKeyboard.Items.AddRange(keysArray);
			this.hotkeySelectMouse.Items.AddRange(mouseArray);
		}

		// Populate window with settings variables
		private void PopulateWithCurrentSettings()
		{
			alwaysOnTopCheckbox.Checked = Settings.AlwaysOnTop;
			startWithWindowsCheckbox.Checked = Settings.StartWithWindows;

			// log2 turns a bit value into its index, e.g. 4 gives 2 (Middle Click); a value whose
			// log2 is not a valid index makes the setter throw, and the catch selects the first
			// entry.
			int keyboardValue = Settings.KeyboardKey;
			int mouseValue = Settings.MouseButton;

			// Set mouse index to index of constant
			try
			{
				// Indexing log2 of the constant to get the index of the entry in the array
				hotkeySelectMouse.SelectedIndex = (int)Math.Log(mouseValue, 2);
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex);
				hotkeySelectMouse.SelectedIndex = 0;
			}
				

			// Set keyboard index to index of constant
			try
			{
				// Indexing log2 of the constant to get the index of the entry in the array
				hotkeySelectKeyboard.SelectedIndex = (int)Math.Log(keyboardValue, 2);
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex);
				hotkeySelectKeyboard.SelectedIndex = 0;
			}
				
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// Start hotkey capture on the new values
			// (if the values are different from the current settings)
			int newKeyboard = (int)Math.Pow(2, hotkeySelectKeyboard.SelectedIndex);
			int newMouse = (int)Math.Pow(2, hotkeySelectMouse.SelectedIndex);

			// Applies and saves before closing, so the new hotkey is active as soon as the dialog
			// is gone.
			Settings.ApplyAndSerialize(alwaysOnTopCheckbox.Checked, startWithWindowsCheckbox.Checked, newKeyboard, newMouse);
			this.Close();
		}
	}




}

/*
 * Runs the dictionary program end to end under xUnit. Each test starts it the way Main does, then
 * checks the settings file, the settings window, the registry Run value, the hotkey lines the
 * capture library writes to the console, and the text shown after a capture. The constructor and
 * Dispose wrap every test: they save and restore the current directory, Console.Out and the Run
 * value, and they dispose every open form. These are process-wide and Settings is static, so the
 * tests run one at a time.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using TurkishDictionary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TurkishDictionary.Tests
{
	/// <summary>
	/// Each test starts the program's way in a temporary current directory, with the Run value
	/// put back as it was found.
	/// </summary>
	public class ProgramTests : IDisposable
	{
		/// <summary>
		/// This is the per-user autostart key, and the tests read its value named
		/// TurkishDictionary.
		/// </summary>
		const string RunKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";

		private string oldDirectory = Directory.GetCurrentDirectory();
		private string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		/// <summary>
		/// Field initializers run before the constructor body, so this captures the value before
		/// the constructor deletes it.
		/// </summary>
		private object oldRunValue = Registry.CurrentUser.OpenSubKey(RunKey).GetValue("TurkishDictionary");
		private MainWindow mainWindow;
		private StringWriter console = new StringWriter();
		private TextWriter oldConsole = Console.Out;

		public ProgramTests()
		{
			Directory.CreateDirectory(directory);
			Directory.SetCurrentDirectory(directory);
			Console.SetOut(console);
			Registry.CurrentUser.OpenSubKey(RunKey, true).DeleteValue("TurkishDictionary", false);
		}

		public void Dispose()
		{
			Console.SetOut(oldConsole);
			// The loop walks backwards because disposing a form removes it from OpenForms, which
			// would shift the later indices.
			for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
			{
				Application.OpenForms[i].Dispose();
			}
			Directory.SetCurrentDirectory(oldDirectory);
			Directory.Delete(directory, true);

			RegistryKey run = Registry.CurrentUser.OpenSubKey(RunKey, true);
			// A null means no value existed at the start, so any value the test created is
			// deleted.
			if (oldRunValue == null)
			{
				run.DeleteValue("TurkishDictionary", false);
			}
			else
			{
				run.SetValue("TurkishDictionary", oldRunValue);
			}
		}

		// The sequence of Main, short of running the window.
		private void Start()
		{
			// This keeps a second Start in one test from leaving two main windows open.
			if (mainWindow != null)
			{
				mainWindow.Dispose();
			}
			mainWindow = new MainWindow();
			Settings.MainWindow = mainWindow;
			Settings.DeserializeAndApply();
		}

		[Fact]
		public void StartWithoutSettingsFileAppliesDefaults()
		{
			Start();

			// The defaults 1 and 1 are MOD_ALT with VK_LBUTTON, which the settings window shows as
			// Alt and Left Click.
			Assert.Equal(1, Settings.KeyboardKey);
			Assert.Equal(1, Settings.MouseButton);
			Assert.False(mainWindow.TopMost);
			Assert.False(Settings.StartWithWindows);
		}

		private object RunValue()
		{
			return Registry.CurrentUser.OpenSubKey(RunKey).GetValue("TurkishDictionary");
		}

		private SettingsWindow OpenSettingsWindow()
		{
			SettingsWindow window = new SettingsWindow();
			window.Show();
			return window;
		}

		private void Click(SettingsWindow window, string buttonName)
		{
			((Button)window.Controls[buttonName]).PerformClick();
		}

		private void SaveSettingsFile(int mouse, int keyboard, bool alwaysOnTop, bool startWithWindows)
		{
			// The layout is int mouse, int keyboard, bool, bool, which comes to 4 + 4 + 1 + 1 = 10
			// bytes.
			BinaryWriter writer = new BinaryWriter(File.Create("settings.dat"));
			writer.Write(mouse);
			writer.Write(keyboard);
			writer.Write(alwaysOnTop);
			writer.Write(startWithWindows);
			writer.Close();
		}

		[Fact]
		public void StartWithSavedSettingsFileAppliesItAndSettingsWindowShowsIt()
		{
			// The values 4 and 4 are MOD_SHIFT and VK_MBUTTON, which the settings window names
			// Shift and Middle Click.
			SaveSettingsFile(4, 4, true, true);
			Start();

			Assert.True(mainWindow.TopMost);
			Assert.Equal(Application.ExecutablePath, RunValue());
			Assert.Contains("GetWord: hotkey capture on, modifiers 4, key 4", console.ToString());

			SettingsWindow window = OpenSettingsWindow();
			Assert.True(((CheckBox)window.Controls["alwaysOnTopCheckbox"]).Checked);
			Assert.True(((CheckBox)window.Controls["startWithWindowsCheckbox"]).Checked);
			Assert.Equal("Shift", window.Controls["hotkeySelectKeyboard"].Text);
			Assert.Equal("Middle Click", window.Controls["hotkeySelectMouse"].Text);
			window.Dispose();
		}

		[Fact]
		public void OkAppliesAllFourAndNextStartRestoresThem()
		{
			Start();
			SettingsWindow window = OpenSettingsWindow();
			Assert.Equal("Alt", window.Controls["hotkeySelectKeyboard"].Text);
			Assert.Equal("Left Click", window.Controls["hotkeySelectMouse"].Text);
			((CheckBox)window.Controls["alwaysOnTopCheckbox"]).Checked = true;
			((CheckBox)window.Controls["startWithWindowsCheckbox"]).Checked = true;
			((ComboBox)window.Controls["hotkeySelectKeyboard"]).SelectedIndex = 1;
			((ComboBox)window.Controls["hotkeySelectMouse"]).SelectedIndex = 1;
			// Index 1 in both lists gives 2 and 2, which is MOD_CONTROL with VK_RBUTTON, and OK
			// turns capture off with the old pair before turning it on with the new one.
			Click(window, "okButton");

			Assert.True(mainWindow.TopMost);
			Assert.Equal(Application.ExecutablePath, RunValue());
			Assert.Contains("GetWord: hotkey capture off, modifiers 1, key 1" + Environment.NewLine + "GetWord: hotkey capture on, modifiers 2, key 2", console.ToString());

			// Emptying the captured console lets the next check see only lines written by the
			// restart.
			console.GetStringBuilder().Length = 0;
			Start();
			Assert.True(mainWindow.TopMost);
			Assert.Equal(2, Settings.KeyboardKey);
			Assert.Equal(2, Settings.MouseButton);
			Assert.Contains("GetWord: hotkey capture on, modifiers 2, key 2", console.ToString());

			window = OpenSettingsWindow();
			((CheckBox)window.Controls["startWithWindowsCheckbox"]).Checked = false;
			Click(window, "okButton");
			Assert.Null(RunValue());
		}

		[Fact]
		public void CancelChangesNothing()
		{
			Start();
			SettingsWindow window = OpenSettingsWindow();
			((CheckBox)window.Controls["alwaysOnTopCheckbox"]).Checked = true;
			((CheckBox)window.Controls["startWithWindowsCheckbox"]).Checked = true;
			((ComboBox)window.Controls["hotkeySelectKeyboard"]).SelectedIndex = 2;
			Click(window, "cancelButton");

			Assert.False(mainWindow.TopMost);
			Assert.Null(RunValue());
			Assert.Equal(1, Settings.KeyboardKey);
			// A missing file shows that Cancel wrote nothing.
			Assert.False(File.Exists("settings.dat"));
		}

		[Fact]
		public void ShortSettingsFileGivesDefaultsAndNextSaveSucceeds()
		{
			// Two bytes are too short for the first int, and the test expects defaults instead of
			// a failure, followed by a save that writes the full 10 bytes.
			File.WriteAllBytes("settings.dat", new byte[] { 2, 0 });
			Start();
			Assert.Equal(1, Settings.KeyboardKey);
			Assert.Equal(1, Settings.MouseButton);

			Settings.ApplyAndSerialize(false, false, 1, 1);
			Assert.Equal(10, new FileInfo("settings.dat").Length);
		}

		// Moves the mouse over the character at index, then hands the capture library a Window key
		// message (down or up) and a left button press, as the program's message loop would.
		private void PressAt(TextBox box, int index, int keyMessage)
		{
			Point point = box.PointToScreen(box.GetPositionFromCharIndex(index));
			// Moving 1 pixel right and 5 down puts the point inside the character's cell, so
			// GetString resolves it to that same index.
			Cursor.Position = new Point(point.X + 1, point.Y + 5);
			// A wParam of LWin makes the library record the Window key as down for 0x100 or up for
			// 0x101.
			Message key = Message.Create(box.Handle, keyMessage, (IntPtr)Keys.LWin, IntPtr.Zero);
			// 0x201 is WM_LBUTTONDOWN, the message the library waits for when vKey is 1.
			Message click = Message.Create(box.Handle, 0x201, IntPtr.Zero, IntPtr.Zero);
			mainWindow.GetWordInstance().PreFilterMessage(ref key);
			mainWindow.GetWordInstance().PreFilterMessage(ref click);
		}

		[Fact]
		public void CaptureShowsTheWordUnderTheMouseWithItsMeaning()
		{
			Start();
			// Window + left click, as a test can send the Window key but not hold Alt.
			Settings.SetHotkeys(8, 1);
			TextBox box = null;
			// The only other open form is the library's window, and its first control is the text
			// box.
			foreach (Form form in Application.OpenForms)
			{
				if (form != mainWindow)
				{
					box = (TextBox)form.Controls[0];
				}
			}
			box.Text = "ve Işık xyz.";
			Control meaning = mainWindow.Controls["meaningTextBox"];

			// Index 3 is the capital I, and lowering with tr-TR gives the dotless "ışık" key
			// instead of the dotted i that an invariant lower case would give.
			PressAt(box, 3, 0x100);
			Assert.Equal("Işık" + Environment.NewLine + "light", meaning.Text);

			// Index 7 is the space after the word, which is not a letter, so CaptureReady returns
			// early and the earlier text stays.
			PressAt(box, 7, 0x100);
			Assert.Equal("Işık" + Environment.NewLine + "light", meaning.Text);

			// Index 10 is z, and walking back over letters to index 8 gives "xyz", while the
			// period ends the run.
			PressAt(box, 10, 0x100);
			Assert.Equal("xyz" + Environment.NewLine + "Not found in the word list.", meaning.Text);

			// Key up clears the Window key, so the held modifiers are 0 instead of 8 and no
			// capture happens.
			PressAt(box, 0, 0x101);
			Assert.Equal("xyz" + Environment.NewLine + "Not found in the word list.", meaning.Text);
		}
	}
}

/*
 * Keeps the program's settings in one static object, saves them to a small binary file and pushes
 * each value to where it takes effect: the main window's TopMost flag, the current user's Run
 * registry key and the word instance's hotkey capture. At startup DeserializeAndApply loads the
 * file and applies everything. ApplyAndSerialize applies new values from the settings dialog and
 * then saves them. Both paths go through MainWindow, so that property must be set before either is
 * called.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;

namespace TurkishDictionary
{
	class Settings
	{
		/// <summary>
		/// Modifier bit values for the keyboard half of a hotkey; the settings dialog maps list
		/// index i to the value 2^i, so Alt=1 is index 0 and Win=8 is index 3.
		/// </summary>
		const int MOD_ALT = 0x0001;
		const int MOD_CONTROL = 0x0002;
		const int MOD_SHIFT = 0x0004;
		const int MOD_WIN = 0x0008;

		/// <summary>
		/// Mouse values follow the same mapping: 1, 2 and 4 are list indexes 0, 1 and 2.
		/// </summary>
		const int VK_LBUTTON = 0x1;
		const int VK_RBUTTON = 0x2;
		const int VK_MBUTTON = 0x4;

		/// <summary>
		/// Current values read by every static member; DeserializeAndApply replaces the whole
		/// object with the loaded one.
		/// </summary>
		private static SettingsClass settingsObject = new SettingsClass();
		/// <summary>
		/// A relative path, so the file lives in the process's current working directory.
		/// </summary>
		private static string fileName = "settings.dat";

		[System.Serializable]
		private class SettingsClass
		{
			private int mouseButton; 
			private int keyboardKey; 
			private bool alwaysOnTop;
			private bool startWithWindows;

			/// <summary>
			/// -1 marks a hotkey part as unset; DeserializeAndApply treats a negative value as
			/// missing and falls back to Alt plus left click.
			/// </summary>
			public SettingsClass()
			{
				mouseButton = -1;
				keyboardKey = -1;
				alwaysOnTop = false;
				startWithWindows = false;
			}

			public int MouseButton
			{
				get { return mouseButton;  }
				set { mouseButton = value; }
			}
			public int KeyboardKey
			{
				get { return keyboardKey; }
				set { keyboardKey = value; }
			}
			public bool AlwaysOnTop
			{
				get { return alwaysOnTop; }
				set { alwaysOnTop = value; }
			}
			public bool StartWithWindows
			{
				get { return startWithWindows; }
				set { startWithWindows = value; }
			}
		}

		/// <summary>
		/// Writes int, int, bool, bool; Deserialize must read in exactly this order.
		/// FileMode.Create truncates any existing file.
		/// </summary>
		private static void Serialize()
		{
			FileStream streamOut = new FileStream(fileName, FileMode.Create);
			BinaryWriter writer = new BinaryWriter(streamOut);
			writer.Write(settingsObject.MouseButton);
			writer.Write(settingsObject.KeyboardKey);
			writer.Write(settingsObject.AlwaysOnTop);
			writer.Write(settingsObject.StartWithWindows);
			writer.Flush();
			streamOut.Close();
		}

		private static SettingsClass Deserialize()
		{
			SettingsClass objectIn = null;
			FileStream streamIn = null;

			try
			{
				// Any failure, such as a missing or truncated file, lands in the catch; a partly
				// filled object is dropped for fresh defaults.
				streamIn = new FileStream(fileName, FileMode.Open);
				BinaryReader reader = new BinaryReader(streamIn);
				objectIn = new SettingsClass();
				objectIn.MouseButton = reader.ReadInt32();
				objectIn.KeyboardKey = reader.ReadInt32();
				objectIn.AlwaysOnTop = reader.ReadBoolean();
				objectIn.StartWithWindows = reader.ReadBoolean();
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("Failed to open settings file, loading default values...");
				System.Console.WriteLine(ex);

				objectIn = new SettingsClass();
			}
			finally
			{
				if (streamIn != null)
				{
					streamIn.Close();
				}
			}

			return objectIn;
		}

		// Load and apply settings - should be the first thing we call when starting the program
		public static void DeserializeAndApply()
		{
			// Replaced first so the setters below read the loaded values; assigning each value to
			// itself still runs the setter's side effects.
			settingsObject = Deserialize();

			AlwaysOnTop = settingsObject.AlwaysOnTop;
			StartWithWindows = settingsObject.StartWithWindows;
			
			if(settingsObject.KeyboardKey >= 0 && settingsObject.MouseButton >= 0)
			{
				// forceApply is needed because the two-argument overload would see old and new as
				// equal and skip starting capture.
				SetHotkeys(settingsObject.KeyboardKey, settingsObject.MouseButton, true);
			}
			else
			{
				// The stored values are -1 here, so they differ from 1 and 1 and capture starts
				// for Alt plus left click.
				SetHotkeys(MOD_ALT, VK_LBUTTON);
			}
			
		}

		public static void ApplyAndSerialize(bool alwaysOnTop, bool startWithWindows, int keyboard, int mouse)
		{
			AlwaysOnTop = alwaysOnTop;
			StartWithWindows = startWithWindows;
			// Capture is re-registered only if the keyboard or mouse value changed.
			SetHotkeys(keyboard, mouse);

			Serialize();
		}

		// Accessors and setters

		private static MainWindow mainWindow = null;
		public static MainWindow MainWindow
		{
			get { return mainWindow; }
			set { mainWindow = value; }
		}

		public static bool AlwaysOnTop
		{
			get { return settingsObject.AlwaysOnTop; }
			set
			{
				settingsObject.AlwaysOnTop = value;
				
				MainWindow.TopMost = value;
			}
		}


		public static bool StartWithWindows
		{
			get { return settingsObject.StartWithWindows; }
			set
			{
				// The registry counts as the real state: the stored flag is first overwritten with
				// whether the "TurkishDictionary" value exists, and the key is changed only when
				// that differs from the requested value.
				RegistryKey autostart = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
				bool tempStartWithWindows = settingsObject.StartWithWindows;

				// Calculate right side of registry
				if (autostart.GetValue("TurkishDictionary") == null)
				{
					tempStartWithWindows = false;
				}
				else
				{
					tempStartWithWindows = true;
				}

				// Write back settings class
				settingsObject.StartWithWindows = tempStartWithWindows;

				// Repopulate right side of registry
				if (tempStartWithWindows != value)
				{
					settingsObject.StartWithWindows = value;

					if (value)
					{
						// Stores the running executable's path so it is launched at user logon.
						autostart.SetValue("TurkishDictionary", Application.ExecutablePath);	
					}
					else
					{
						autostart.DeleteValue("TurkishDictionary", false);
					}
					autostart.Close();
				}
				else
				{
					autostart.Close();
					return;
				}
			}
		}

		public static int MouseButton
		{
			get { return settingsObject.MouseButton; }
		}

		public static int KeyboardKey
		{
			get { return settingsObject.KeyboardKey; }
		}

		public static void SetHotkeys(int newKeyboard, int newMouse)
		{
			// Old values are kept so the previous capture can be ended with them.
			int oldKeyboard = settingsObject.KeyboardKey;
			int oldMouse = settingsObject.MouseButton;

			// Only apply if one of the values actually changed
			if ( (oldKeyboard != newKeyboard) || (oldMouse != newMouse) )
			{
				settingsObject.KeyboardKey = newKeyboard;
				settingsObject.MouseButton = newMouse;

				// End old hotkey capture
				MainWindow.GetWordInstance().EnableHotkeyCapture(false, oldKeyboard, oldMouse);

				// Start new hotkey capture
				MainWindow.GetWordInstance().EnableHotkeyCapture(true, newKeyboard, newMouse);
			}
		}

		// Load hotkeys or force settings them to behave like a new set of hotkeys
		public static void SetHotkeys(int newKeyboard, int newMouse, bool forceApply)
		{
			// Ends capture for the stored values even if they equal the new ones, then starts it
			// again.
			if (forceApply)
			{
				// End old hotkey capture
				MainWindow.GetWordInstance().EnableHotkeyCapture(false, settingsObject.KeyboardKey, settingsObject.MouseButton);

				settingsObject.KeyboardKey = newKeyboard;
				settingsObject.MouseButton = newMouse;

				// Start new hotkey capture
				MainWindow.GetWordInstance().EnableHotkeyCapture(true, newKeyboard, newMouse);
			}
		}

	}
}

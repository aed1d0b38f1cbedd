using System;
using System.IO;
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
	public class SettingsTests : IDisposable
	{
		const string RunKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";

		private string oldDirectory = Directory.GetCurrentDirectory();
		private string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private object oldRunValue = Registry.CurrentUser.OpenSubKey(RunKey).GetValue("TurkishDictionary");
		private MainWindow mainWindow;

		public SettingsTests()
		{
			Directory.CreateDirectory(directory);
			Directory.SetCurrentDirectory(directory);
		}

		public void Dispose()
		{
			if (mainWindow != null)
			{
				mainWindow.Dispose();
			}
			Directory.SetCurrentDirectory(oldDirectory);
			Directory.Delete(directory, true);

			RegistryKey run = Registry.CurrentUser.OpenSubKey(RunKey, true);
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

			Assert.Equal(1, Settings.KeyboardKey);
			Assert.Equal(1, Settings.MouseButton);
			Assert.False(mainWindow.TopMost);
			Assert.False(Settings.StartWithWindows);
		}
	}
}

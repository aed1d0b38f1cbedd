// Stand-in for the word-capture library: the real one is a commercial Windows library that
// reads the word under the mouse from any program's window, and it cannot be had here.
using System;

namespace GetWordLib
{
	public class GetWord
	{
		private int modifiers = -1;
		private int key = -1;

		public bool EnableHotkeyCapture(bool bEnable, int fsModifiers, int vKey)
		{
			Console.WriteLine("GetWord: hotkey capture " + (bEnable ? "on" : "off") + ", modifiers " + fsModifiers + ", key " + vKey);

			modifiers = bEnable ? fsModifiers : -1;
			key = bEnable ? vKey : -1;
			return true;
		}
	}
}

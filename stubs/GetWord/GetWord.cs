// Stand-in for the word-capture library: the real one is a commercial Windows library that
// reads the word under the mouse from any program's window, and it cannot be had here. This
// one watches this program's own mouse messages and reads the text boxes of its own windows,
// and it shows one window whose text box stands in for other programs' text.
using System;
using System.Windows.Forms;

namespace GetWordLib
{
	public class GetWord : IMessageFilter
	{
		public delegate int NotifyCallBack(int wParam, int lParam);

		const int MOD_ALT = 0x0001;
		const int MOD_CONTROL = 0x0002;
		const int MOD_SHIFT = 0x0004;
		const int MOD_WIN = 0x0008;

		const int WM_KEYDOWN = 0x100;
		const int WM_KEYUP = 0x101;

		private int modifiers = -1;
		private int buttonMessage = -1;
		private bool windowsKeyDown = false;
		private NotifyCallBack captureReady = null;

		public GetWord()
		{
			TextBox textBox = new TextBox();
			textBox.Multiline = true;
			textBox.Dock = DockStyle.Fill;

			Form window = new Form();
			window.Text = "GetWord stand-in: other programs' windows";
			window.StartPosition = FormStartPosition.Manual;
			window.Location = new System.Drawing.Point(480, 40);
			window.Controls.Add(textBox);
			window.Show();
		}

		public bool EnableHotkeyCapture(bool bEnable, int fsModifiers, int vKey)
		{
			Console.WriteLine("GetWord: hotkey capture " + (bEnable ? "on" : "off") + ", modifiers " + fsModifiers + ", key " + vKey);

			Application.RemoveMessageFilter(this);
			modifiers = -1;
			buttonMessage = -1;
			if (bEnable)
			{
				// VK_LBUTTON 1, VK_RBUTTON 2 and VK_MBUTTON 4 come as WM_LBUTTONDOWN,
				// WM_RBUTTONDOWN and WM_MBUTTONDOWN.
				int[] buttonMessages = { 0, 0x201, 0x204, 0, 0x207 };
				modifiers = fsModifiers;
				buttonMessage = buttonMessages[vKey];
				Application.AddMessageFilter(this);
			}
			return true;
		}

		public bool SetCaptureReadyCallback(NotifyCallBack callback)
		{
			captureReady = callback;
			return true;
		}

		public bool PreFilterMessage(ref Message m)
		{
			int key = (int)m.WParam & (int)Keys.KeyCode;
			if ((m.Msg == WM_KEYDOWN || m.Msg == WM_KEYUP) && (key == (int)Keys.LWin || key == (int)Keys.RWin))
			{
				windowsKeyDown = (m.Msg == WM_KEYDOWN);
			}

			if (m.Msg == buttonMessage && HeldModifiers() == modifiers && captureReady != null)
			{
				System.Drawing.Point cursor = Cursor.Position;
				captureReady(cursor.X | (cursor.Y << 16), 0);
			}
			// The click goes on to the window under the mouse.
			return false;
		}

		private int HeldModifiers()
		{
			Keys held = Control.ModifierKeys;
			int result = windowsKeyDown ? MOD_WIN : 0;
			if ((held & Keys.Alt) != 0) result |= MOD_ALT;
			if ((held & Keys.Control) != 0) result |= MOD_CONTROL;
			if ((held & Keys.Shift) != 0) result |= MOD_SHIFT;
			return result;
		}

		public bool GetString(int x, int y, out string str, out int nCursorPos)
		{
			// Windows opened later are looked at first, as they are usually on top.
			for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
			{
				foreach (Control control in Application.OpenForms[i].Controls)
				{
					TextBoxBase textBox = control as TextBoxBase;
					if (textBox != null && textBox.Visible && textBox.RectangleToScreen(textBox.ClientRectangle).Contains(x, y))
					{
						System.Drawing.Point point = textBox.PointToClient(new System.Drawing.Point(x, y));
						str = textBox.Text;
						nCursorPos = textBox.GetCharIndexFromPosition(point);
						// That is the nearest caret place: step back when the point is on the
						// character before it.
						if (nCursorPos > 0 && textBox.GetPositionFromCharIndex(nCursorPos).X > point.X)
						{
							nCursorPos--;
						}
						return true;
					}
				}
			}
			str = null;
			nCursorPos = -1;
			return false;
		}
	}
}

using System;
using System.Windows.Forms;

namespace XmlFeeds
{
	/// <summary>
	/// The message boxes the ticker and the options dialog ask with.
	/// </summary>
	public class MessageBoxHandler
	{
		public static bool ShowBoxYesNo(string text)
		{
			return MessageBox.Show(text, Application.ProductName, MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.Yes;
		}

		public static void ShowBoxError(string text)
		{
			MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}

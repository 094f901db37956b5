using System;
using System.Drawing; //Font
using System.Collections; //SortedList
using System.Windows.Forms;

using XmlFeeds;

/// <summary>
/// Summary description for COptionsDialog.
/// </summary>
public class COptionsDialog : Form
{
	/// <summary>
	/// Empty constructor and handler: this dialog builds no controls.
	/// </summary>
	public COptionsDialog()
	{
	}

	private void button1_Click (object Sender, EventArgs Args)
	{
	}

	private Button _button1;
	private Label _label1;
	private System.ComponentModel.Container _components;
}

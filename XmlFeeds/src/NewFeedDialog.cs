/*
 * A fixed dialog with a title box and a URL box, where Enter clicks OK and Escape clicks Cancel,
 * each closing it with that result; the caller reads Title and URL afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace XmlFeeds
{
	/// <summary>
	/// Asks for the title and URL of a feed to add.
	/// </summary>
	public class NewFeedDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.TextBox textTitle;
		private System.Windows.Forms.Label labelURL;
		private System.Windows.Forms.TextBox textURL;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public NewFeedDialog()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.textTitle = new System.Windows.Forms.TextBox();
			this.labelURL = new System.Windows.Forms.Label();
			this.textURL = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelTitle.Location = new System.Drawing.Point(8, 12);
			this.labelTitle.Size = new System.Drawing.Size(40, 20);
			this.labelTitle.Text = "Title";
			this.textTitle.Location = new System.Drawing.Point(56, 8);
			this.textTitle.Size = new System.Drawing.Size(320, 20);
			this.labelURL.Location = new System.Drawing.Point(8, 44);
			this.labelURL.Size = new System.Drawing.Size(40, 20);
			this.labelURL.Text = "URL";
			this.textURL.Location = new System.Drawing.Point(56, 40);
			this.textURL.Size = new System.Drawing.Size(320, 20);
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(216, 72);
			this.buttonOK.Text = "OK";
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(300, 72);
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(384, 104);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.labelTitle, this.textTitle, this.labelURL, this.textURL, this.buttonOK, this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New Feed";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Gives the box text exactly as typed, neither trimmed nor checked here.
		/// </summary>
		public string Title
		{
			get { return textTitle.Text; }
		}

		public string URL
		{
			get { return textURL.Text; }
		}
	}
}

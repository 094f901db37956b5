using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace XmlFeeds
{
	/// <summary>
	/// Shows the name and version of the program that opens it.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Button buttonOK;

		public About()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelName.Location = new System.Drawing.Point(12, 16);
			this.labelName.Size = new System.Drawing.Size(256, 40);
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(102, 68);
			this.buttonOK.Text = "OK";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(280, 104);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.labelName, this.buttonOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;	//the ticker is a strip at the screen's edge
			this.Text = "About";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Owner is read here rather than in the constructor, where it cannot yet be set. With no
		/// owner, the entry assembly names the program.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// The program is the assembly of the window that opened the dialog.
			AssemblyName program = (Owner != null ? Owner.GetType().Assembly : Assembly.GetEntryAssembly()).GetName();
			labelName.Text = program.Name + "\nVersion " + program.Version;
			base.OnLoad(e);
		}
	}
}

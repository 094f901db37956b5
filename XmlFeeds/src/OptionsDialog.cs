/*
 * Shows a modal options form that edits a shared ticker preferences object and a sorted feed list
 * keyed by feed title. The caller passes the preferences to the constructor and hands over the
 * feed list through PopulateView. It sets the display properties, shows the form, then reads the
 * properties back and checks FeedsChanged and PreferencesChanged. Colour, image and
 * description-length edits write into the preferences object at once, and feed edits change the
 * caller's list in place. Reading UseFirewall or FirewallConfig can itself raise the feeds flag,
 * so read those two before FeedsChanged. OPML import replaces the list from outline elements, and
 * export writes one outline per feed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml;
using System.IO;
using System.Text;
namespace XmlFeeds
{
	public class OptionsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.FontDialog fontDialog1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBox4;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		/// <summary>
		/// Range is 1 to 150. The "Fast" label sits at the left end and "Slow" at the right, so a
		/// higher Value is labelled slower.
		/// </summary>
		private System.Windows.Forms.TrackBar ScrollSpeedSlider;
		

		private System.Windows.Forms.GroupBox groupBox4;
		/// <summary>
		/// Items are indexed 0 Left, 1 Top, 2 Right, 3 Bottom, and AppBarPosition exposes that
		/// index directly.
		/// </summary>
		private System.Windows.Forms.ComboBox appbarLocation;
		private System.Windows.Forms.GroupBox groupBox7;
		/// <summary>
		/// Range is 1 to 20, read and written through FormOpacity as a fraction of Maximum.
		/// </summary>
		private System.Windows.Forms.TrackBar opacityBar;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabOptions;
		private System.Windows.Forms.TabPage tabFeeds;
		/// <summary>
		/// Columns are title, URL and status. The title text in column 0 is the key used to find a
		/// row's feed in _feeds.
		/// </summary>
		private System.Windows.Forms.ListView listView1;
		public  System.Windows.Forms.ColumnHeader columnHeader1;
		public System.Windows.Forms.ColumnHeader URL;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem add;
		private System.Windows.Forms.MenuItem remove;
		/// <summary>
		/// Maps feed title to rssFeed. It stays null until PopulateView is called.
		/// </summary>
		private System.Collections.SortedList _feeds;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Label label1;
		

		/// <summary>
		/// Starts at "10". RSSDownloadInterval parses it and falls back to the stored interval.
		/// </summary>
		private System.Windows.Forms.TextBox rssInterval;

		/// <summary>
		/// Set by add, remove, check toggles and import, and also by the UseFirewall and
		/// FirewallConfig getters.
		/// </summary>
		private bool _feedsChanged;
		/// <summary>
		/// Set by font, colour, description length, bar location and background image changes.
		/// </summary>
		private bool _preferencesChanged;
		private System.Windows.Forms.ToolTip toolTip1;


		
		private System.Windows.Forms.ToolTip toolTip2;
		private System.Windows.Forms.GroupBox colorGroup;
		private System.Windows.Forms.ColorDialog colorBackground;
		private System.Windows.Forms.ColorDialog colorText;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Acts as a live preview. Its BackColor and ForeColor are the starting colours for both
		/// colour dialogs and the values copied into the preferences.
		/// </summary>
		private System.Windows.Forms.TextBox colorTextBox;
		private System.Windows.Forms.Button backgroundColor; 
		private System.Windows.Forms.Button foreColor;

		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox descLengthTextBox;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label labelFontStyle;
		private System.Windows.Forms.ColumnHeader status;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.Button importOpml;
		private System.Windows.Forms.Button exportOpml;
		/// <summary>
		/// Checked by default, and set from the preferences whenever prefs is assigned.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.StatusBar statusBar1;
		/// <summary>
		/// Holds the caller's object, not a copy, so the handlers that write into it change the
		/// caller's preferences directly.
		/// </summary>
		private RSSNewsTicker.preferences _preferences;
		private System.Windows.Forms.CheckBox cbSingleLine;
		private System.Windows.Forms.CheckBox cbDescription;
		private System.Windows.Forms.Button changeBackImage;
		private System.Windows.Forms.OpenFileDialog imageFileDialog;
		private System.Windows.Forms.CheckBox useBackImageCheckBox;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TextBox userName;
		private System.Windows.Forms.TextBox password;
		private System.Windows.Forms.TextBox proxyIP;
		private System.Windows.Forms.TextBox port;
		private System.Windows.Forms.GroupBox groupBox9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.GroupBox groupBox10;
		private System.Windows.Forms.RadioButton noproxy;
		private System.Windows.Forms.RadioButton ieproxy;
		private System.Windows.Forms.RadioButton manualproxy;
		private System.Windows.Forms.CheckBox cbBypass;
		private System.Windows.Forms.TextBox domain;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.ToolTip toolTip3;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.CheckBox cbExcludeTitle;
		/// <summary>
		/// The FirewallConfig getter writes the text box values into this object, so the setter
		/// must have assigned it first.
		/// </summary>
		private RSSNewsTicker.firewall _firewall;
	
		public OptionsDialog(RSSNewsTicker.preferences prefs)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Both flags start false, so a dialog closed with no edits reports nothing changed.
			_preferencesChanged = false;
			_feedsChanged  = false;
			// Load reads colours, description length and proxy settings from this object, so it
			// must not be null when the form is shown.
			_preferences = prefs;
		}

		/// <summary>
		/// Clean up any resources being used.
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OptionsDialog));
			this.fontDialog1 = new System.Windows.Forms.FontDialog();
			this.colorBackground = new System.Windows.Forms.ColorDialog();
			this.label3 = new System.Windows.Forms.Label();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.textBox4 = new System.Windows.Forms.TextBox();
			this.ScrollSpeedSlider = new System.Windows.Forms.TrackBar();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.labelFontStyle = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.appbarLocation = new System.Windows.Forms.ComboBox();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.label7 = new System.Windows.Forms.Label();
			this.opacityBar = new System.Windows.Forms.TrackBar();
			this.label2 = new System.Windows.Forms.Label();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabOptions = new System.Windows.Forms.TabPage();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.changeBackImage = new System.Windows.Forms.Button();
			this.useBackImageCheckBox = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cbExcludeTitle = new System.Windows.Forms.CheckBox();
			this.cbDescription = new System.Windows.Forms.CheckBox();
			this.cbSingleLine = new System.Windows.Forms.CheckBox();
			this.descLengthTextBox = new System.Windows.Forms.TextBox();
			this.colorGroup = new System.Windows.Forms.GroupBox();
			this.foreColor = new System.Windows.Forms.Button();
			this.backgroundColor = new System.Windows.Forms.Button();
			this.colorTextBox = new System.Windows.Forms.TextBox();
			this.tabFeeds = new System.Windows.Forms.TabPage();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.exportOpml = new System.Windows.Forms.Button();
			this.importOpml = new System.Windows.Forms.Button();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.rssInterval = new System.Windows.Forms.TextBox();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.URL = new System.Windows.Forms.ColumnHeader();
			this.status = new System.Windows.Forms.ColumnHeader();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.add = new System.Windows.Forms.MenuItem();
			this.remove = new System.Windows.Forms.MenuItem();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.groupBox10 = new System.Windows.Forms.GroupBox();
			this.manualproxy = new System.Windows.Forms.RadioButton();
			this.ieproxy = new System.Windows.Forms.RadioButton();
			this.noproxy = new System.Windows.Forms.RadioButton();
			this.groupBox9 = new System.Windows.Forms.GroupBox();
			this.label11 = new System.Windows.Forms.Label();
			this.domain = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.userName = new System.Windows.Forms.TextBox();
			this.proxyIP = new System.Windows.Forms.TextBox();
			this.port = new System.Windows.Forms.TextBox();
			this.password = new System.Windows.Forms.TextBox();
			this.cbBypass = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
			this.colorText = new System.Windows.Forms.ColorDialog();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.imageFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.label12 = new System.Windows.Forms.Label();
			this.toolTip3 = new System.Windows.Forms.ToolTip(this.components);
			this.label13 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.ScrollSpeedSlider)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.opacityBar)).BeginInit();
			this.tabControl1.SuspendLayout();
			this.tabOptions.SuspendLayout();
			this.groupBox8.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.colorGroup.SuspendLayout();
			this.tabFeeds.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.groupBox10.SuspendLayout();
			this.groupBox9.SuspendLayout();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 23);
			this.label3.TabIndex = 4;
			this.label3.Text = "Font";
			// 
			// textBox3
			// 
			this.textBox3.Enabled = false;
			this.textBox3.Location = new System.Drawing.Point(96, 16);
			this.textBox3.Name = "textBox3";
			this.textBox3.Size = new System.Drawing.Size(104, 20);
			this.textBox3.TabIndex = 5;
			this.textBox3.Text = "textBox3";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(248, 16);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(88, 23);
			this.button1.TabIndex = 3;
			this.button1.Text = "Change Font...";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 56);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 16);
			this.label4.TabIndex = 7;
			this.label4.Text = "Font Size";
			// 
			// textBox4
			// 
			this.textBox4.Enabled = false;
			this.textBox4.Location = new System.Drawing.Point(96, 56);
			this.textBox4.Name = "textBox4";
			this.textBox4.Size = new System.Drawing.Size(56, 20);
			this.textBox4.TabIndex = 8;
			this.textBox4.Text = "textBox4";
			// 
			// ScrollSpeedSlider
			// 
			this.ScrollSpeedSlider.Location = new System.Drawing.Point(64, 16);
			this.ScrollSpeedSlider.Maximum = 150;
			this.ScrollSpeedSlider.Minimum = 1;
			this.ScrollSpeedSlider.Name = "ScrollSpeedSlider";
			this.ScrollSpeedSlider.Size = new System.Drawing.Size(232, 45);
			this.ScrollSpeedSlider.TabIndex = 1;
			this.ScrollSpeedSlider.TickFrequency = 2;
			this.ScrollSpeedSlider.Value = 1;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.ScrollSpeedSlider);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Location = new System.Drawing.Point(16, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(352, 64);
			this.groupBox1.TabIndex = 11;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Scroll Speed";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(312, 24);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(32, 16);
			this.label6.TabIndex = 15;
			this.label6.Text = "Slow";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 24);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(32, 16);
			this.label5.TabIndex = 14;
			this.label5.Text = "Fast";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.labelFontStyle);
			this.groupBox3.Controls.Add(this.textBox1);
			this.groupBox3.Controls.Add(this.label4);
			this.groupBox3.Controls.Add(this.textBox3);
			this.groupBox3.Controls.Add(this.button1);
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Controls.Add(this.textBox4);
			this.groupBox3.Location = new System.Drawing.Point(16, 152);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(352, 88);
			this.groupBox3.TabIndex = 13;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Font";
			// 
			// labelFontStyle
			// 
			this.labelFontStyle.Location = new System.Drawing.Point(176, 56);
			this.labelFontStyle.Name = "labelFontStyle";
			this.labelFontStyle.Size = new System.Drawing.Size(64, 23);
			this.labelFontStyle.TabIndex = 10;
			this.labelFontStyle.Text = "Font Style";
			this.labelFontStyle.Visible = false;
			// 
			// textBox1
			// 
			this.textBox1.Enabled = false;
			this.textBox1.Location = new System.Drawing.Point(248, 56);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(80, 20);
			this.textBox1.TabIndex = 9;
			this.textBox1.Text = "textBox1";
			this.textBox1.Visible = false;
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button2.Location = new System.Drawing.Point(248, 536);
			this.button2.Name = "button2";
			this.button2.TabIndex = 14;
			this.button2.Text = "OK";
			// 
			// button3
			// 
			this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button3.Location = new System.Drawing.Point(336, 536);
			this.button3.Name = "button3";
			this.button3.TabIndex = 15;
			this.button3.Text = "Cancel";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.appbarLocation);
			this.groupBox4.Location = new System.Drawing.Point(216, 424);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(152, 48);
			this.groupBox4.TabIndex = 16;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Location";
			// 
			// appbarLocation
			// 
			this.appbarLocation.Items.AddRange(new object[] {
																"Left",
																"Top",
																"Right",
																"Bottom"});
			this.appbarLocation.Location = new System.Drawing.Point(40, 16);
			this.appbarLocation.Name = "appbarLocation";
			this.appbarLocation.Size = new System.Drawing.Size(112, 21);
			this.appbarLocation.TabIndex = 6;
			this.appbarLocation.Validating += new System.ComponentModel.CancelEventHandler(this.appbarLocation_Validating);
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.label7);
			this.groupBox7.Controls.Add(this.opacityBar);
			this.groupBox7.Controls.Add(this.label2);
			this.groupBox7.Location = new System.Drawing.Point(16, 80);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(352, 64);
			this.groupBox7.TabIndex = 19;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Opacity";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(304, 24);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(40, 16);
			this.label7.TabIndex = 17;
			this.label7.Text = "Opake";
			// 
			// opacityBar
			// 
			this.opacityBar.Location = new System.Drawing.Point(64, 8);
			this.opacityBar.Maximum = 20;
			this.opacityBar.Minimum = 1;
			this.opacityBar.Name = "opacityBar";
			this.opacityBar.Size = new System.Drawing.Size(232, 45);
			this.opacityBar.TabIndex = 2;
			this.toolTip2.SetToolTip(this.opacityBar, "Only supported on Windows XP");
			this.opacityBar.Value = 1;
			this.opacityBar.Scroll += new System.EventHandler(this.opacityBar_Scroll);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(32, 16);
			this.label2.TabIndex = 16;
			this.label2.Text = "Clear";
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabOptions);
			this.tabControl1.Controls.Add(this.tabFeeds);
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Location = new System.Drawing.Point(8, 16);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(408, 512);
			this.tabControl1.TabIndex = 21;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// tabOptions
			// 
			this.tabOptions.Controls.Add(this.groupBox8);
			this.tabOptions.Controls.Add(this.groupBox2);
			this.tabOptions.Controls.Add(this.colorGroup);
			this.tabOptions.Controls.Add(this.groupBox1);
			this.tabOptions.Controls.Add(this.groupBox4);
			this.tabOptions.Controls.Add(this.groupBox7);
			this.tabOptions.Controls.Add(this.groupBox3);
			this.tabOptions.Location = new System.Drawing.Point(4, 22);
			this.tabOptions.Name = "tabOptions";
			this.tabOptions.Size = new System.Drawing.Size(400, 486);
			this.tabOptions.TabIndex = 0;
			this.tabOptions.Text = "Options";
			this.tabOptions.Click += new System.EventHandler(this.tabOptions_Click);
			// 
			// groupBox8
			// 
			this.groupBox8.Controls.Add(this.changeBackImage);
			this.groupBox8.Controls.Add(this.useBackImageCheckBox);
			this.groupBox8.Location = new System.Drawing.Point(16, 392);
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.Size = new System.Drawing.Size(192, 80);
			this.groupBox8.TabIndex = 22;
			this.groupBox8.TabStop = false;
			this.groupBox8.Text = "Ticker Background Image";
			// 
			// changeBackImage
			// 
			this.changeBackImage.Location = new System.Drawing.Point(24, 48);
			this.changeBackImage.Name = "changeBackImage";
			this.changeBackImage.Size = new System.Drawing.Size(144, 24);
			this.changeBackImage.TabIndex = 6;
			this.changeBackImage.Text = "Select Image";
			this.changeBackImage.Click += new System.EventHandler(this.changeBackImage_Click);
			// 
			// useBackImageCheckBox
			// 
			this.useBackImageCheckBox.Location = new System.Drawing.Point(24, 16);
			this.useBackImageCheckBox.Name = "useBackImageCheckBox";
			this.useBackImageCheckBox.Size = new System.Drawing.Size(152, 24);
			this.useBackImageCheckBox.TabIndex = 7;
			this.useBackImageCheckBox.Text = "Use Background Image";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.cbExcludeTitle);
			this.groupBox2.Controls.Add(this.cbDescription);
			this.groupBox2.Controls.Add(this.cbSingleLine);
			this.groupBox2.Controls.Add(this.descLengthTextBox);
			this.groupBox2.Location = new System.Drawing.Point(216, 248);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(152, 168);
			this.groupBox2.TabIndex = 21;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Description Text Length";
			// 
			// cbExcludeTitle
			// 
			this.cbExcludeTitle.Location = new System.Drawing.Point(24, 128);
			this.cbExcludeTitle.Name = "cbExcludeTitle";
			this.cbExcludeTitle.Size = new System.Drawing.Size(104, 32);
			this.cbExcludeTitle.TabIndex = 10;
			this.cbExcludeTitle.Text = "Exclude Feed Title";
			// 
			// cbDescription
			// 
			this.cbDescription.Location = new System.Drawing.Point(24, 88);
			this.cbDescription.Name = "cbDescription";
			this.cbDescription.Size = new System.Drawing.Size(104, 32);
			this.cbDescription.TabIndex = 9;
			this.cbDescription.Text = "Exclude Description";
			this.cbDescription.CheckedChanged += new System.EventHandler(this.cbDescription_CheckedChanged);
			// 
			// cbSingleLine
			// 
			this.cbSingleLine.Location = new System.Drawing.Point(24, 56);
			this.cbSingleLine.Name = "cbSingleLine";
			this.cbSingleLine.TabIndex = 8;
			this.cbSingleLine.Text = "Single Line";
			this.cbSingleLine.CheckedChanged += new System.EventHandler(this.cbSingleLine_CheckedChanged);
			// 
			// descLengthTextBox
			// 
			this.descLengthTextBox.Location = new System.Drawing.Point(24, 24);
			this.descLengthTextBox.Name = "descLengthTextBox";
			this.descLengthTextBox.Size = new System.Drawing.Size(96, 20);
			this.descLengthTextBox.TabIndex = 7;
			this.descLengthTextBox.Text = "";
			this.descLengthTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.descLengthTextBox_KeyPress);
			this.descLengthTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.descLengthTextBox_Validating);
			// 
			// colorGroup
			// 
			this.colorGroup.Controls.Add(this.foreColor);
			this.colorGroup.Controls.Add(this.backgroundColor);
			this.colorGroup.Controls.Add(this.colorTextBox);
			this.colorGroup.Location = new System.Drawing.Point(16, 248);
			this.colorGroup.Name = "colorGroup";
			this.colorGroup.Size = new System.Drawing.Size(192, 128);
			this.colorGroup.TabIndex = 20;
			this.colorGroup.TabStop = false;
			this.colorGroup.Text = "Colors";
			// 
			// foreColor
			// 
			this.foreColor.Location = new System.Drawing.Point(16, 80);
			this.foreColor.Name = "foreColor";
			this.foreColor.Size = new System.Drawing.Size(160, 24);
			this.foreColor.TabIndex = 5;
			this.foreColor.Text = "Change Ticker Color";
			this.foreColor.Click += new System.EventHandler(this.foreColor_Click);
			// 
			// backgroundColor
			// 
			this.backgroundColor.Location = new System.Drawing.Point(16, 48);
			this.backgroundColor.Name = "backgroundColor";
			this.backgroundColor.Size = new System.Drawing.Size(160, 24);
			this.backgroundColor.TabIndex = 4;
			this.backgroundColor.Text = "Change Background Color";
			this.backgroundColor.Click += new System.EventHandler(this.backgroundColor_Click);
			// 
			// colorTextBox
			// 
			this.colorTextBox.Location = new System.Drawing.Point(16, 24);
			this.colorTextBox.Name = "colorTextBox";
			this.colorTextBox.Size = new System.Drawing.Size(160, 20);
			this.colorTextBox.TabIndex = 0;
			this.colorTextBox.Text = "preview.example";
			this.colorTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.colorTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.colorTextBox_KeyDown);
			this.colorTextBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.colorTextBox_MouseDown);
			// 
			// tabFeeds
			// 
			this.tabFeeds.Controls.Add(this.groupBox6);
			this.tabFeeds.Controls.Add(this.groupBox5);
			this.tabFeeds.Controls.Add(this.listView1);
			this.tabFeeds.Location = new System.Drawing.Point(4, 22);
			this.tabFeeds.Name = "tabFeeds";
			this.tabFeeds.Size = new System.Drawing.Size(400, 486);
			this.tabFeeds.TabIndex = 1;
			this.tabFeeds.Text = "Feeds";
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.exportOpml);
			this.groupBox6.Controls.Add(this.importOpml);
			this.groupBox6.Location = new System.Drawing.Point(232, 16);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(128, 104);
			this.groupBox6.TabIndex = 24;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "opml";
			// 
			// exportOpml
			// 
			this.exportOpml.Location = new System.Drawing.Point(32, 56);
			this.exportOpml.Name = "exportOpml";
			this.exportOpml.TabIndex = 1;
			this.exportOpml.Text = "Export";
			this.exportOpml.Click += new System.EventHandler(this.exportOpml_Click);
			// 
			// importOpml
			// 
			this.importOpml.Location = new System.Drawing.Point(32, 24);
			this.importOpml.Name = "importOpml";
			this.importOpml.TabIndex = 0;
			this.importOpml.Text = "Import";
			this.importOpml.Click += new System.EventHandler(this.importOpml_Click);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.checkBox1);
			this.groupBox5.Controls.Add(this.label1);
			this.groupBox5.Controls.Add(this.rssInterval);
			this.groupBox5.Location = new System.Drawing.Point(24, 16);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(176, 104);
			this.groupBox5.TabIndex = 23;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "RSS Download";
			// 
			// checkBox1
			// 
			this.checkBox1.Checked = true;
			this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox1.Location = new System.Drawing.Point(8, 56);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(152, 32);
			this.checkBox1.TabIndex = 2;
			this.checkBox1.Text = "Retry failed downloads";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 32);
			this.label1.TabIndex = 1;
			this.label1.Text = "Interval (minutes)";
			// 
			// rssInterval
			// 
			this.rssInterval.Location = new System.Drawing.Point(128, 24);
			this.rssInterval.Name = "rssInterval";
			this.rssInterval.Size = new System.Drawing.Size(32, 20);
			this.rssInterval.TabIndex = 1;
			this.rssInterval.Text = "10";
			// 
			// listView1
			// 
			this.listView1.CheckBoxes = true;
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader1,
																						this.URL,
																						this.status});
			this.listView1.ContextMenu = this.contextMenu1;
			this.listView1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.LabelEdit = true;
			this.listView1.Location = new System.Drawing.Point(0, 158);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(400, 328);
			this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listView1.TabIndex = 2;
			this.toolTip1.SetToolTip(this.listView1, "Right click to change feeds");
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.ItemActivate += new System.EventHandler(this.listView1_ItemActivate);
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			this.listView1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView1_ItemCheck);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Title";
			this.columnHeader1.Width = 80;
			// 
			// URL
			// 
			this.URL.Text = "URL";
			this.URL.Width = 240;
			// 
			// status
			// 
			this.status.Text = "Status";
			this.status.Width = 75;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.add,
																						 this.remove});
			// 
			// add
			// 
			this.add.Index = 0;
			this.add.Text = "Add New Feed";
			this.add.Click += new System.EventHandler(this.add_Click);
			// 
			// remove
			// 
			this.remove.Index = 1;
			this.remove.Text = "Remove this feed";
			this.remove.Click += new System.EventHandler(this.remove_Click);
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.groupBox10);
			this.tabPage1.Controls.Add(this.groupBox9);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(400, 486);
			this.tabPage1.TabIndex = 2;
			this.tabPage1.Text = "Connection";
			// 
			// groupBox10
			// 
			this.groupBox10.Controls.Add(this.manualproxy);
			this.groupBox10.Controls.Add(this.ieproxy);
			this.groupBox10.Controls.Add(this.noproxy);
			this.groupBox10.Location = new System.Drawing.Point(16, 16);
			this.groupBox10.Name = "groupBox10";
			this.groupBox10.Size = new System.Drawing.Size(368, 104);
			this.groupBox10.TabIndex = 7;
			this.groupBox10.TabStop = false;
			this.groupBox10.Text = "Proxy Usage";
			// 
			// manualproxy
			// 
			this.manualproxy.Location = new System.Drawing.Point(80, 72);
			this.manualproxy.Name = "manualproxy";
			this.manualproxy.Size = new System.Drawing.Size(144, 24);
			this.manualproxy.TabIndex = 2;
			this.manualproxy.Text = "Manual Proxy (below)";
			this.manualproxy.CheckedChanged += new System.EventHandler(this.manualproxy_CheckedChanged);
			// 
			// ieproxy
			// 
			this.ieproxy.Location = new System.Drawing.Point(80, 48);
			this.ieproxy.Name = "ieproxy";
			this.ieproxy.Size = new System.Drawing.Size(168, 24);
			this.ieproxy.TabIndex = 1;
			this.ieproxy.Text = "Internet Explorer Proxy";
			this.ieproxy.CheckedChanged += new System.EventHandler(this.ieproxy_CheckedChanged);
			// 
			// noproxy
			// 
			this.noproxy.Location = new System.Drawing.Point(80, 24);
			this.noproxy.Name = "noproxy";
			this.noproxy.TabIndex = 0;
			this.noproxy.Text = "No Proxy";
			this.noproxy.CheckedChanged += new System.EventHandler(this.noproxy_CheckedChanged);
			// 
			// groupBox9
			// 
			this.groupBox9.Controls.Add(this.label13);
			this.groupBox9.Controls.Add(this.label12);
			this.groupBox9.Controls.Add(this.label11);
			this.groupBox9.Controls.Add(this.domain);
			this.groupBox9.Controls.Add(this.label10);
			this.groupBox9.Controls.Add(this.label9);
			this.groupBox9.Controls.Add(this.label8);
			this.groupBox9.Controls.Add(this.userName);
			this.groupBox9.Controls.Add(this.proxyIP);
			this.groupBox9.Controls.Add(this.port);
			this.groupBox9.Controls.Add(this.password);
			this.groupBox9.Controls.Add(this.cbBypass);
			this.groupBox9.Location = new System.Drawing.Point(16, 128);
			this.groupBox9.Name = "groupBox9";
			this.groupBox9.Size = new System.Drawing.Size(368, 248);
			this.groupBox9.TabIndex = 6;
			this.groupBox9.TabStop = false;
			this.groupBox9.Text = "Manual Proxy Settings";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(16, 120);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(80, 32);
			this.label11.TabIndex = 10;
			this.label11.Text = "Domain  (optional)";
			// 
			// domain
			// 
			this.domain.Location = new System.Drawing.Point(104, 120);
			this.domain.Name = "domain";
			this.domain.Size = new System.Drawing.Size(144, 20);
			this.domain.TabIndex = 9;
			this.domain.Text = "";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(8, 168);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(88, 23);
			this.label10.TabIndex = 8;
			this.label10.Text = "Proxy Host";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 64);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(80, 23);
			this.label9.TabIndex = 7;
			this.label9.Text = "Password (*)";
			this.label9.Click += new System.EventHandler(this.label9_Click);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 40);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(80, 23);
			this.label8.TabIndex = 6;
			this.label8.Text = "Username";
			// 
			// userName
			// 
			this.userName.Location = new System.Drawing.Point(104, 40);
			this.userName.Name = "userName";
			this.userName.Size = new System.Drawing.Size(144, 20);
			this.userName.TabIndex = 0;
			this.userName.Text = "";
			// 
			// proxyIP
			// 
			this.proxyIP.Location = new System.Drawing.Point(104, 168);
			this.proxyIP.Name = "proxyIP";
			this.proxyIP.Size = new System.Drawing.Size(144, 20);
			this.proxyIP.TabIndex = 2;
			this.proxyIP.Text = "";
			this.proxyIP.Validating += new System.ComponentModel.CancelEventHandler(this.proxyIP_Validating);
			// 
			// port
			// 
			this.port.Location = new System.Drawing.Point(104, 192);
			this.port.Name = "port";
			this.port.Size = new System.Drawing.Size(64, 20);
			this.port.TabIndex = 4;
			this.port.Text = "";
			this.port.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.port_KeyPress);
			this.port.Validating += new System.ComponentModel.CancelEventHandler(this.port_Validating);
			// 
			// password
			// 
			this.password.Location = new System.Drawing.Point(104, 64);
			this.password.Name = "password";
			this.password.PasswordChar = '*';
			this.password.Size = new System.Drawing.Size(144, 20);
			this.password.TabIndex = 1;
			this.password.Text = "";
			// 
			// cbBypass
			// 
			this.cbBypass.Location = new System.Drawing.Point(104, 216);
			this.cbBypass.Name = "cbBypass";
			this.cbBypass.TabIndex = 3;
			this.cbBypass.Text = "Bypass for local";
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 560);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(424, 22);
			this.statusBar1.TabIndex = 22;
			this.statusBar1.Text = "statusBar1";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(8, 192);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(80, 23);
			this.label12.TabIndex = 11;
			this.label12.Text = "Proxy Port";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(96, 88);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(264, 24);
			this.label13.TabIndex = 12;
			this.label13.Text = "* leave blank and you\'ll be prompted when required";
			// 
			// OptionsDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(424, 582);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "OptionsDialog";
			this.Text = "OptionsDialog";
			this.Load += new System.EventHandler(this.OptionsDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.ScrollSpeedSlider)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.opacityBar)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.tabOptions.ResumeLayout(false);
			this.groupBox8.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.colorGroup.ResumeLayout(false);
			this.tabFeeds.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.groupBox10.ResumeLayout(false);
			this.groupBox9.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{
			// The current font is captured before the dialog opens, so it can be compared with the
			// user's choice afterwards.
			System.Drawing.Font oldFont = fontDialog1.Font;
			// Hides the underline, strikeout and colour options, so only name, size and style can
			// change.
			fontDialog1.ShowEffects = false;

			if(fontDialog1.ShowDialog() == DialogResult.OK)
			{
				// A change counts only when name, size or style differ, so reopening the dialog
				// and confirming the same font leaves the flag unset.
				if(fontDialog1.Font.Name != oldFont.Name || fontDialog1.Font.Size != oldFont.Size || fontDialog1.Font.Style != oldFont.Style)
				{
					_preferencesChanged = true;
					textBox3.Text = fontDialog1.Font.Name;
					// Here the size comes from Font.Size in the font's own unit, whereas the
					// TickerFont setter shows SizeInPoints.
					textBox4.Text = Convert.ToString(fontDialog1.Font.Size);
				}
			}
		}

		private void label2_Click(object sender, System.EventArgs e)
		{
		
		}

		private void label7_Click(object sender, System.EventArgs e)
		{
		
		}

		private void groupBox2_Enter(object sender, System.EventArgs e)
		{
		
		}

		private void scrollsmoothness_Scroll(object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// Wired to the bar's Scroll event but does nothing. The value is only read through
		/// FormOpacity.
		/// </summary>
		private void opacityBar_Scroll(object sender, System.EventArgs e)
		{
		
		}

		private void button4_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Wired to the designer's openFileDialog1. OPML import opens its own local dialog of the
		/// same name instead.
		/// </summary>
		private void openFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
		
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}
	
        /// <summary>
        /// Returns the same list given to PopulateView, including every edit made since, or null if
        /// PopulateView was never called.
        /// </summary>
        public System.Collections.SortedList RetrieveFeeds()
		{
			return _feeds;
		}

		public bool FeedsChanged
		{
			get {return _feedsChanged;} 
		}

		public bool PreferencesChanged
		{
			get {return _preferencesChanged;} 
		}

		public void PopulateView(System.Collections.SortedList feeds)
		{
			// The dialog keeps the caller's list itself, not a copy. Add, remove, check and import
			// all change that list directly, and RetrieveFeeds hands the same object back.
			_feeds = feeds;
			// Stops repainting while the rows are rebuilt, and EndUpdate below draws them once.
			listView1.BeginUpdate();
			// Clearing first lets importOpml call this again to rebuild the view from scratch.
			listView1.Items.Clear();
			int num_feeds = 0;
			if(feeds != null)
			{
				// SortedList enumerates in ascending key order, and the view also sorts ascending,
				// so rows appear by title.
				foreach(System.Collections.DictionaryEntry pair in feeds)
				{
					//failsafe check for a null val in the hash entry
					RSSNewsTicker.rssFeed feed = (RSSNewsTicker.rssFeed)pair.Value;
					// Entries with a null value are skipped, so the list view can hold fewer rows
					// than the list has keys.
					if(feed != null)
					{
						ListViewItem item = new System.Windows.Forms.ListViewItem(feed.title);
						item.SubItems.Add(feed.link);
						item.SubItems.Add(feed.statusMessage);
						// The check box mirrors the feed's enabled flag.
						item.Checked = feed.enabled;
						listView1.Items.Add(item);
						// The status column only ever widens to fit the longest message seen. It
						// never shrinks when shorter messages replace longer ones.
						float currstatusWidth = 0;
						// Measuring only runs when there is a message. For example, a current
						// width of 75 and a message measuring 120.4 pixels widens the column to
						// 120.
						if(feed.statusMessage != null)
							using(Graphics g = this.listView1.CreateGraphics())
								currstatusWidth = g.MeasureString(feed.statusMessage, listView1.Font).Width;
						status.Width = Math.Max(status.Width, (int)currstatusWidth);
						num_feeds++;
					}
				}
			}
			listView1.EndUpdate();
		}

		private void OptionsDialog_Load(object sender, System.EventArgs e)
		{
			// Enables check boxes again, matching the designer setting.
			listView1.CheckBoxes = true;
			// Colours are rebuilt from RGB only, so the preview is always fully opaque.
			colorTextBox.BackColor = Color.FromArgb(_preferences.background_color.r, _preferences.background_color.g, _preferences.background_color.b);
			colorTextBox.ForeColor = Color.FromArgb(_preferences.text_color.r, _preferences.text_color.g, _preferences.text_color.b);

			// Shows the stored length. The Validating handler restores this value whenever the
			// user's entry is rejected.
			descLengthTextBox.Text = Convert.ToString(_preferences.descriptionLength);

		
			// The manual proxy fields are filled and enabled only in MANUAL mode. In other modes
			// they start out empty and disabled.
			if(_preferences.firewall_usage == RSSNewsTicker.tFIREWALL_USAGE.MANUAL)
			{
				password.Enabled = true;
				proxyIP.Enabled = true;
				port.Enabled = true; 
				userName.Enabled = true;
				cbBypass.Enabled = true;
                domain.Enabled = true;
				password.Text = _preferences.firewall_conf.password;
				proxyIP.Text = _preferences.firewall_conf.ip_address;
				port.Text = _preferences.firewall_conf.port;
				userName.Text = _preferences.firewall_conf.user;
				domain.Text = _preferences.firewall_conf.domain;
				cbBypass.Checked = _preferences.firewall_conf.bypass_local;
			}
			else
			{
				password.Enabled = false;
				proxyIP.Enabled = false;
				port.Enabled = false; 
				userName.Enabled = false;
				cbBypass.Enabled = false;
				domain.Enabled = false;
			}

		}

		private void add_Click(object sender, System.EventArgs e)
		{
			listView1.BeginUpdate();
			// BeginUpdate runs before the modal dialog opens, so the list view stays frozen until
			// EndUpdate below, whatever the result.
			NewFeedDialog t = new NewFeedDialog();
			// Passing this makes the options form the owner, so the new-feed dialog stays modal
			// over it.
			t.ShowDialog(this);

			if(t.DialogResult == DialogResult.OK)
			{
				RSSNewsTicker.rssFeed newFeed = new RSSNewsTicker.rssFeed();
				newFeed.title = t.Title;
				newFeed.link = t.URL;
				// A new feed starts with an empty item table and the status "New" in its row.
				newFeed._itemsTable = new System.Collections.SortedList();
				newFeed.enabled = true;
				bool titleExistsAlready = false;
				// A title counts as a duplicate if it is already shown in the view or already a
				// key in _feeds. Either way the feed is not added, because the list is keyed by
				// title and Add would throw on a repeated key.
				foreach(ListViewItem item in listView1.Items)
				{
					if(item.Text == t.Title)
					{
						titleExistsAlready = true;
						break;
					}
				}
				// Both checks must pass before anything is added to the view or the list.
				if(_feeds.ContainsKey(newFeed.title) == false && titleExistsAlready == false)
				{
					System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(t.Title);
					item.SubItems.Add(t.URL);
					item.SubItems.Add("New");
					item.Checked = true;
					listView1.Items.Add(item);
					// _feeds is the caller's list, so the new feed shows up at once in what
					// RetrieveFeeds returns.
					_feeds.Add(newFeed.title, newFeed);
					_feedsChanged = true;
				}
				else
				{
                    if(titleExistsAlready == true)
						MessageBox.Show(string.Format("The Title: {0} already exists in the feed list", newFeed.title));					
					else
						MessageBox.Show(string.Format("The URL: {0} already exists in the feed list", newFeed.link));
				}
			}
			listView1.EndUpdate();
		}

		private void remove_Click(object sender, System.EventArgs e)
		{
			// Acts on the focused row. With MultiSelect off this is normally the row the user
			// right-clicked.
			ListViewItem item = listView1.FocusedItem;
			if(item != null)
			{
                // The removal only goes ahead when the confirmation returns true.
                if(MessageBoxHandler.ShowBoxYesNo(String.Format("Are you sure you wish to remove feed: {0}", item.SubItems[0].Text)))
				{
					// The row is removed from the view first. _feeds is keyed by title, so a row
					// whose title is not a key leaves _feeds untouched.
					listView1.Items.Remove(item);
					try
					{
						// SortedList.Remove does nothing for a missing key, so _feedsChanged is
						// set even when no entry was removed.
						_feeds.Remove(item.SubItems[0].Text);
						_feedsChanged = true;
					}
					catch(Exception)
					{
					}
				}
			}
		}

		private void listView1_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// e.Index is the row's position in the list view, not in _feeds.
			ListViewItem item = listView1.Items[e.Index];
			// The first column's text is the key into _feeds. Renaming a row through label edit
			// breaks this lookup, and feed then comes back null.
			RSSNewsTicker.rssFeed feed = (RSSNewsTicker.rssFeed)_feeds[item.SubItems[0].Text];
			if(feed != null)
			{
				// ItemCheck fires before the box changes, so the new state comes from NewValue and
				// not from item.Checked. Only a real toggle flags a change and clears the status
				// text.
				if(feed.enabled != (e.NewValue == System.Windows.Forms.CheckState.Checked))
				{
					feed.enabled = (e.NewValue == System.Windows.Forms.CheckState.Checked);
					_feedsChanged = true;
					//reset the status text
					item.SubItems[2].Text = "";
					// Clearing the feed's status too keeps the model and the status column in
					// step.
					feed.statusMessage = "";
				}
			}
		}

		private void backgroundColor_Click(object sender, System.EventArgs e)
		{
			// Lets the dialog offer the full set of colours.
			colorBackground.AnyColor = true;
			// The dialog opens on the current preview colour, and the preference is written only
			// when the user picks a different one.
			colorBackground.Color = colorTextBox.BackColor; 
			if(colorBackground.ShowDialog(this) == DialogResult.OK)
			{
				if(colorTextBox.BackColor != colorBackground.Color)
				{
					_preferencesChanged = true;
					colorTextBox.BackColor = colorBackground.Color;
					// The preferences object is changed immediately, not when OK is pressed, so
					// Cancel on the options dialog does not undo a colour change. Only RGB is
					// copied, and alpha is dropped.
					_preferences.background_color.b = colorTextBox.BackColor.B;
					_preferences.background_color.r = colorTextBox.BackColor.R;
					_preferences.background_color.g = colorTextBox.BackColor.G;
				}
			}
		}

		private void foreColor_Click(object sender, System.EventArgs e)
		{
			colorText.AnyColor = true;
		// The dialog opens on the current preview text colour.
		colorText.Color = colorTextBox.ForeColor; 
			if(colorText.ShowDialog(this) == DialogResult.OK)
			{
				if(colorTextBox.ForeColor != colorText.Color)
				{
					_preferencesChanged = true;
					colorTextBox.ForeColor = colorText.Color;
					// Same as the background colour: only RGB goes into the preferences,
					// immediately.
					_preferences.text_color.b = colorTextBox.ForeColor.B;
					_preferences.text_color.r = colorTextBox.ForeColor.R;
					_preferences.text_color.g = colorTextBox.ForeColor.G;
				}
			}
		
		}

		private void descLengthTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
            try
            {
                // Empty text makes Convert throw, which lands in the catch below and restores the
                // stored length.
                int result = Convert.ToInt32(descLengthTextBox.Text);

                // Accepted lengths are 1 to 254. Values out of range, non-numeric text or an
                // overflowing number restore the stored length and cancel validation, which keeps
                // focus in the box.
                if(result > 0 && result < 255)
                {
                    // The preference is updated and flagged only when the number actually differs,
                    // so retyping the same value changes nothing.
                    if(_preferences.descriptionLength != result)
                    {
                        // For example, typing 80 over a stored 100 sets descriptionLength to 80
                        // and raises the flag, while typing 300 or 0 restores the old value.
                        _preferences.descriptionLength = result;
                        e.Cancel=false;
                        _preferencesChanged = true;
                    }
                }
                else
                {
                    descLengthTextBox.Text = Convert.ToString(_preferences.descriptionLength);                                    
                    e.Cancel=true;
                }
            }
            catch(Exception)
            {
                descLengthTextBox.Text = Convert.ToString(_preferences.descriptionLength);                         
                e.Cancel=true;
            }
		}

		private void appbarLocation_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only Top (index 1) and Bottom (index 3) are accepted, given the item order Left,
			// Top, Right, Bottom. Any other choice, including no selection (-1), cancels
			// validation and snaps the box back to Top.
			if(appbarLocation.SelectedIndex == 1 || appbarLocation.SelectedIndex == 3)
			{
				// The flag is raised on every accepted validation, even when the index did not
				// change.
				_preferencesChanged = true;
			}
			else
			{
				e.Cancel=true;
				// Resetting to Top leaves a valid index in the box for AppBarPosition to return.
				appbarLocation.SelectedIndex = 1;
			}
		}

		private void descLengthTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
            // Only digits, and control keys such as Backspace, reach the box.
            if (((e.KeyChar < '0') || (e.KeyChar > '9')) && !Char.IsControl(e.KeyChar))
            {
                // Setting Handled drops the character. Pasted text skips this filter, so the
                // Validating handler still checks the whole value.
                e.Handled = true;
            }
		}

		private void colorTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Leaves key handling to the text box.
			e.Handled = false;
		}

		private void colorTextBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void importOpml_Click(object sender, System.EventArgs e)
		{
			Stream myStream = null;
			// This local dialog hides the field of the same name, so the field's FileOk handler
			// never runs for imports.
			OpenFileDialog openFileDialog1 = new OpenFileDialog();

			openFileDialog1.InitialDirectory = "c:\\";
			openFileDialog1.Filter = "opml files (*.opml)|*.opml|xml files (*.xml)|*.xml";
			openFileDialog1.FilterIndex = 1 ;
			// Puts the process's current directory back after the dialog closes.
			openFileDialog1.RestoreDirectory = true ;


			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				// OpenFile opens the chosen file read-only.
				if ((myStream = openFileDialog1.OpenFile()) != null)
				{					
				try
				{
					XmlDocument xm =  new System.Xml.XmlDocument();
					// With no resolver, Load does not fetch external DTDs or entities the OPML
					// file may reference.
					xm.XmlResolver = null;
					// A malformed file throws here, before Clear, so the feed list is left
					// unchanged and the message box shows the parser error.
					xm.Load(myStream);
                    
                    // Matches outline elements at any depth, so feeds nested inside category
                    // outlines are found too.
                    XmlNodeList nodelist = xm.GetElementsByTagName("outline");
                    // Existing feeds are discarded only if the file has at least one outline
                    // element. An empty or outline-free file leaves the list as it was.
                    if(nodelist.Count > 0 )
                    {
                        // Clear empties the caller's own list, because _feeds is that same object.
                        _feeds.Clear();                        
					}
					for(int i=0; i < nodelist.Count; i++)
                    {
                        XmlNode node = nodelist[i];
                        XmlAttribute titleAtt = null, xmlUrl=null;
                        foreach(XmlAttribute attribute in node.Attributes)
                        {
                            // Attribute names are matched case-insensitively. Outlines missing
                            // either title or xmlUrl are skipped, which also skips category
                            // outlines that only group others.
                            if(String.Compare(attribute.Name, "title",true) == 0)
                                titleAtt = attribute;
                            if(String.Compare(attribute.Name, "xmlUrl", true) == 0)
                                xmlUrl = attribute;                            
                        }
                        if(titleAtt != null && xmlUrl != null)
                        {                                                           
                            RSSNewsTicker.rssFeed newFeed = new RSSNewsTicker.rssFeed();
                            newFeed.title = titleAtt.Value;
                            newFeed.link = xmlUrl.Value;
                            newFeed.enabled = true;// default it to enabled..                      
                            // Each imported feed starts enabled with an empty item table, like one
                            // added by hand.
                            newFeed._itemsTable = new System.Collections.SortedList();
                            // A repeated title takes the place of the earlier outline, so the
                            // whole file is read in.
                            _feeds[newFeed.title] = newFeed;
                            _feedsChanged = true;
                        }
                    }					
                    // Rebuilds the rows from the updated list, which drops every earlier row,
                    // including manually added ones that were replaced.
                    PopulateView(_feeds);
					
				}
				catch(Exception ex)
				{		
					// Any failure while loading or reading is shown to the user rather than
					// thrown.
					MessageBox.Show(ex.Message);
				}
				// The stream is closed on both the success and the error path, because the catch
				// does not rethrow.
				myStream.Close();
				}
			}	
		}

		private void exportOpml_Click(object sender, System.EventArgs e)
		{
			Stream myStream;
			SaveFileDialog saveFileDialog1 = new SaveFileDialog();
			saveFileDialog1.Filter = "opml files (*.opml)|*.opml";
			saveFileDialog1.FilterIndex = 1 ;
			saveFileDialog1.RestoreDirectory = true ;
 
			if(saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				
				// SaveFileDialog.OpenFile creates the file, or overwrites an existing one.
				if ((myStream = saveFileDialog1.OpenFile()) != null)
				{
					// The output holds only an opml and body wrapper with one outline per feed,
					// written in _feeds key order.
					StringBuilder opmlOutput = new StringBuilder("<opml>\n<body>\n");
					if(_feeds != null)
					{						
						// For example, a title "A&B" is written as A&amp;B inside the attribute.
						foreach(RSSNewsTicker.rssFeed feed in _feeds.Values)
						{
							// Escaping keeps quotes, apostrophes, ampersands and angle brackets in
							// titles or links from breaking the single-quoted attributes.
							opmlOutput.AppendFormat("<outline title='{0}' xmlUrl='{1}' />\n", System.Security.SecurityElement.Escape(feed.title), System.Security.SecurityElement.Escape(feed.link));
						}						
					}
					opmlOutput.Append("</body>\n</opml>");
					// No XML declaration is written, and StreamWriter's default UTF-8 encoding
					// applies.
					StreamWriter sw = new StreamWriter(myStream);
					sw.Write(opmlOutput.ToString());
					// Closing the writer also closes myStream, so the later Close runs on a stream
					// that is already closed.
					sw.Flush();
					sw.Close();
					
					myStream.Close();
				}
		
			}		
		}

		private void hScrollBar1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
		
		}

		private void listView1_ItemActivate(object sender, System.EventArgs e)
		{
		
		}

		public System.Drawing.Font TickerFont
		{
			// Returns the dialog's font, which the font button updates when the user picks a
			// different one.
			get {return fontDialog1.Font; }
			set
			{
				// value must not be null, since its name and size are read first.
				textBox3.Text = value.Name;
				// The box shows the size in points, whatever unit the font was created with.
				textBox4.Text = Convert.ToString(value.SizeInPoints);
				fontDialog1.Font = value;
			}
		}


		public int ScrollSpeed
		{
			get {return ScrollSpeedSlider.Value;}
			set
			{
				// TrackBar throws ArgumentOutOfRangeException for values outside 1 to 150.
				ScrollSpeedSlider.Value = value;
			}
		}

		public int AppBarPosition
		{
			// Returns -1 when nothing is selected.
			get { return appbarLocation.SelectedIndex; }
			// Setting this does not raise _preferencesChanged. Only the Validating handler does
			// that. ComboBox throws for an index outside -1 to 3.
			set { appbarLocation.SelectedIndex = value; }
		}

		public int RSSDownloadInterval
		{
			// Text that is not a whole number of minutes above 0 gives back the stored interval.
			get
			{
				int minutes;
				// For example, "15" gives 15, while "abc", "0" or "-5" give the stored
				// rssdownloadInterval.
				return (Int32.TryParse(rssInterval.Text, out minutes) && minutes > 0) ? minutes : _preferences.rssdownloadInterval;
			}
			// The stored text is not checked here, and the getter falls back if it does not parse.
			set {rssInterval.Text = Convert.ToString(value);}
		}

		public float FormOpacity
		{
			// The bar runs from 1 to 20, so opacity moves in steps of 0.05. For example, Value 10
			// gives 10/20 = 0.5.
			get { return (float)opacityBar.Value / opacityBar.Maximum; }
			// The cast truncates, so 0.57 * 20 = 11.4 becomes 11. Any value under 0.05 yields 0,
			// which is below the bar's Minimum of 1, and TrackBar throws
			// ArgumentOutOfRangeException for it.
			set { opacityBar.Value = (int)(value*opacityBar.Maximum); }
		}

		private void cbDescription_CheckedChanged(object sender, System.EventArgs e)
		{
            // The length box is disabled while descriptions are excluded, so it cannot be edited
            // or validated meanwhile.
            if(cbDescription.Checked)
                descLengthTextBox.Enabled = false;
            else
                descLengthTextBox.Enabled = true;
		}

		private void cbSingleLine_CheckedChanged(object sender, System.EventArgs e)
		{
			
		}

		public RSSNewsTicker.preferences prefs
		{
			get {return _preferences;}
			set
			{
				// Replaces the shared reference, so later handler writes go to the new object.
				_preferences = value;
				// Assigning preferences also syncs the retry checkbox, so set this before reading
				// RetryFailedDownloads.
				checkBox1.Checked = _preferences.retryFailedDownloads;
			}
		}

		public bool RetryFailedDownloads
		{
			get {return checkBox1.Checked;}
			set {checkBox1.Checked = value;}
		}

		public string StatusText
		{
			set
			{
				// Write-only, and shown in the bottom status bar.
				statusBar1.Text = value;
			}
		}

		public bool ExcludeDescription
		{
			get { return cbDescription.Checked; }
			set { cbDescription.Checked = value; }
		}

		public bool UseSingleLine
		{
			get { return cbSingleLine.Checked; }
			set { cbSingleLine.Checked = value; }
		}

		public bool UseBackgroundImage
		{
			get { return useBackImageCheckBox.Checked; }
			set { useBackImageCheckBox.Checked = value; }
		}

		private void changeBackImage_Click(object sender, System.EventArgs e)
		{
			// The first filter covers BMP, JPG and GIF files, and the second allows any file.
			imageFileDialog.Filter = "Image Files(*.BMP;*.JPG;*.GIF)|*.BMP;*.JPG;*.GIF|All files (*.*)|*.*";
 
			DialogResult res  = imageFileDialog.ShowDialog(this);

			if(res == DialogResult.OK)
			{
				// A plain string comparison, so the same path in different letter case counts as a
				// change.
				if(_preferences.background_image != imageFileDialog.FileName)
				{
					_preferencesChanged = true;
					// Like the colours, the image path is written into the preferences as soon as
					// a different file is chosen.
					_preferences.background_image = imageFileDialog.FileName;
				}						
			}
		}

		public bool ExcludeTitle
		{
			get {return cbExcludeTitle.Checked;}
			set {cbExcludeTitle.Checked = value;}
		}

		private void tabOptions_Click(object sender, System.EventArgs e)
		{
		
		}

		public RSSNewsTicker.tFIREWALL_USAGE UseFirewall
		{
			get
			{
				RSSNewsTicker.tFIREWALL_USAGE returnValue;
				// None is tested first, then IE. If no button is checked at all, the getter
				// returns MANUAL.
				if(noproxy.Checked )
					returnValue = RSSNewsTicker.tFIREWALL_USAGE.None;
				else if(ieproxy.Checked)
					returnValue = RSSNewsTicker.tFIREWALL_USAGE.IE;
                else
					returnValue = RSSNewsTicker.tFIREWALL_USAGE.MANUAL;
                                
				// This getter has a side effect. Reading it sets the feeds-changed flag when the
				// chosen mode differs from the stored preference, so read it before FeedsChanged
				// if the flag matters.
				if(_preferences.firewall_usage != returnValue)
					_feedsChanged = true;

                return returnValue;
			}
			set
			{
				// All three buttons are set explicitly so exactly one is checked, even before the
				// form is shown.
				if(value == RSSNewsTicker.tFIREWALL_USAGE.MANUAL)
				{
					// Each Checked assignment raises that button's CheckedChanged handler, which
					// enables or disables the manual proxy fields.
					ieproxy.Checked = false;
					noproxy.Checked = false;
					manualproxy.Checked = true;
				}
				else if(value == RSSNewsTicker.tFIREWALL_USAGE.IE)
				{
					ieproxy.Checked = true;
					noproxy.Checked = false;
					manualproxy.Checked = false;
				}
				else
				{
					ieproxy.Checked = false;
					noproxy.Checked = true;
					manualproxy.Checked = false;
				}
			}
		}

		public RSSNewsTicker.firewall FirewallConfig
		{
			get
			{
				// The six fields are copied from the controls every time the property is read.
				_firewall.ip_address = proxyIP.Text;
				_firewall.user = userName.Text;
				_firewall.port = port.Text;
				_firewall.password = password.Text;
				_firewall.bypass_local = cbBypass.Checked;
				_firewall.domain = domain.Text;

				// Like UseFirewall, reading this property marks feeds as changed when any manual
				// proxy field differs from the stored configuration. It also overwrites the held
				// firewall object with the current text box contents.
				if(_firewall.ip_address != _preferences.firewall_conf.ip_address ||
					_firewall.user != _preferences.firewall_conf.user ||
					_firewall.port != _preferences.firewall_conf.port ||
					_firewall.password != _preferences.firewall_conf.password ||
					_firewall.bypass_local != _preferences.firewall_conf.bypass_local ||
					_firewall.domain != _preferences.firewall_conf.domain)
				{
					_feedsChanged = true;
				}
				return _firewall;
			}
			set
			{
                // A null assignment is replaced by a new instance so the getter can always write
                // into _firewall.
                if(value == null)
					_firewall = new RSSNewsTicker.firewall();
				else
					_firewall = value;
			}
		}

		private void useProxy_CheckedChanged(object sender, System.EventArgs e)
		{			
		}

		private void manualproxy_CheckedChanged(object sender, System.EventArgs e)
		{
			// Enables the six manual proxy controls while Manual is selected and disables them
			// otherwise.
			if(manualproxy.Checked)
			{
				password.Enabled = true;
				proxyIP.Enabled = true;
				port.Enabled = true;
				userName.Enabled = true;
				cbBypass.Enabled = true;
                domain.Enabled = true;
			}
			else
			{
				password.Enabled = false;
				proxyIP.Enabled = false;
				port.Enabled = false;
				userName.Enabled = false;
				cbBypass.Enabled = false;
				domain.Enabled = false;
			}
		}

		private void noproxy_CheckedChanged(object sender, System.EventArgs e)
		{
			// Neither None nor IE being checked means Manual is in effect, and UseFirewall reads
			// it the same way.
			if(!noproxy.Checked && !ieproxy.Checked)
			{
				password.Enabled = true;
				proxyIP.Enabled = true;
				port.Enabled = true;
				userName.Enabled = true;
				cbBypass.Enabled = true;
                domain.Enabled = true;
			}
			else
			{
				password.Enabled = false;
				proxyIP.Enabled = false;
				port.Enabled = false;
				userName.Enabled = false;
				cbBypass.Enabled = false;
				domain.Enabled = false;
			}
		}

		private void ieproxy_CheckedChanged(object sender, System.EventArgs e)
		{
			// This mirrors the None handler, so the fields end up in the right state whichever
			// radio event fires last.
			if(!ieproxy.Checked && !noproxy.Checked)
			{
				password.Enabled = true;
				proxyIP.Enabled = true;
				port.Enabled = true;
				userName.Enabled = true;
				cbBypass.Enabled = true;
                domain.Enabled = true;
			}
			else
			{
				password.Enabled = false;
				proxyIP.Enabled = false;
				port.Enabled = false;
				userName.Enabled = false;
				cbBypass.Enabled = false;
				domain.Enabled = false;
			}
		}

		private void label9_Click(object sender, System.EventArgs e)
		{
		
		}

		private void port_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{		
		}								   

		/// <summary>
		/// The port box only accepts digits, so its text is digits or empty. No range is checked.
		/// </summary>
		private void port_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Only digits, and control keys such as Backspace, reach the box.
			if (((e.KeyChar < '0') || (e.KeyChar > '9')) && !Char.IsControl(e.KeyChar))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Wired to the host box's Validating event but does nothing, so the host text is passed on
		/// unchecked.
		/// </summary>
		private void proxyIP_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{				   
		}

	}
}

/*  DESCRIPTION: CNewsTicker Window.  Contains Tickerview in control (class sub-sort of control)
 *****************************************************************/

using System;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Threading;
using System.Diagnostics;	//Process 
using System.Drawing.Text;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using RSSNewsTicker;
using XmlFeeds;	//About, 

/// <summary>
/// Summary description for CNewsTicker.
/// </summary>
internal partial class CNewsTicker : CTickerControl
{
	[STAThread]
	static void Main()
	{
		Application.Run(new CNewsTicker(LoadPreferences()));
	}

	public CNewsTicker(preferences pPrefs)
	{
		InitializeComponent();
		InitForm();
		_pToolTip = new ToolTip();
		SetTickerPreferences(pPrefs);
		_bShouldRunTicker = true;
	}

	//Read prefs.xml back the way SavePreferences writes it; with no file, the defaults
	public static preferences LoadPreferences()
	{
		String xmlFile = Path.Combine(System.Environment.GetFolderPath(
			System.Environment.SpecialFolder.ApplicationData), "RSSNewsTicker\\") + "prefs.xml";
		if (!File.Exists(xmlFile))
			return new preferences();
		XmlSerializer xs = new XmlSerializer(typeof(preferences));
		using (FileStream fs = new FileStream(xmlFile, FileMode.Open, FileAccess.Read))
			return (preferences)xs.Deserialize(fs);
	}

	//Ticker app start: load the xml file of feed Uris and start the ticker
	public void RunTicker()
	{
		//use a data directory instead of the app directory for everything now..
		String szUserPath = _pHandler.GetUserPath("RSSNewsTicker\\");
		StringBuilder sb = new StringBuilder();
		sb.Append(szUserPath);
		sb.Append("rssnewsticker.xml");
		String xmlFeed = sb.ToString();
		                                      
		// The feed file lives in the per-user data folder; RunTicker runs on its own thread
		// started from the Load handler, and changes the window on the window's own thread.
		_pHandler.LoadFeedlist(xmlFeed, new System.Xml.Schema.ValidationEventHandler(this.ValidationCallbackOne));

		if (!IsDisposed)
			BeginInvoke((MethodInvoker)delegate
			{
				StopTicker();

				StartUsingItemList = true;

				// The ticker shares the handler's table directly, so later refreshes change what it shows.
				this.FeedList = _pHandler._feedsTable;

				if (_bShouldRunTicker)
					StartTicker (_preferences, true);
			});
	}

	//Calls this after feeds are refreshed/updated
	public bool UpdatedFeedsCallback (CRSSHandler pHandler)
	{
		// Refreshes end on other threads: the window is changed on its own thread, unless closed.
		if (InvokeRequired)
		{
			if (!IsDisposed)
				BeginInvoke(new CRSSHandler.UpdatedFeedsCallback(UpdatedFeedsCallback), pHandler);
			return false;
		}
		//refresh our bitmaps
		StopTicker();

		this.FeedList = _pHandler._feedsTable;

		if (_bShouldRunTicker)
			StartTicker (_preferences, true);
	    
		// The returned value is not used by the handler.
		return false;
	}

	public void ValidationCallbackOne (object sender, System.Xml.Schema.ValidationEventArgs args) 
	{
	}

	
	//--------------------------------------- ContextMenu handlers
	public void InitForm ()
	{
		BackColor = System.Drawing.Color.White;
		
		_contextMenu = new ContextMenu();
		_menuItemAbout = new MenuItem();
		_menuItemOptions = new MenuItem();
		_menuItemExit = new MenuItem();
		_menuItemStart = new MenuItem();
		_menuItemStop = new MenuItem();
		_menuItemRefresh = new MenuItem();
		
		//right-click menu
		_contextMenu.MenuItems.Add(_menuItemAbout);
		_contextMenu.MenuItems.Add(_menuItemOptions);
		_contextMenu.MenuItems.Add(_menuItemExit);
		_contextMenu.MenuItems.Add(_menuItemStart);
		_contextMenu.MenuItems.Add(_menuItemStop);
		_contextMenu.MenuItems.Add(_menuItemRefresh);

		// 
		// About
		//
		_menuItemAbout.Index = 5;
		_menuItemAbout.Text = "About...";
	
		//Strings in context menu
		_menuItemOptions.Index = 0;
		_menuItemOptions.Text = "Options...";

		// Refresh 
		_menuItemRefresh.Index = 1;
		_menuItemRefresh.Text = "Refresh Now...";

		_menuItemStart.Index = 2;
		_menuItemStart.Text = "Start...";

		_menuItemStop.Index = 3;
		_menuItemStop.Text = "Stop...";

		_menuItemExit.Index = 4;
		_menuItemExit.Text = "Exit";
		
		this._menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
		this._menuItemOptions.Click += new System.EventHandler(this.menuItemOptions_Click);
		this._menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
		this._menuItemStart.Click += new System.EventHandler(this.menuItemStart_Click);
		this._menuItemStop.Click += new System.EventHandler(this.menuItemStop_Click);
		this._menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);

		this.ContextMenu = _contextMenu;
		//position on desktop
		this.Location = new Point(30,100);
		

		// Starts at 50 ms and 1 px per tick until the saved preferences are applied by
		// StartTicker.
		this.TimerInterval = 50;
		this.ScrollSmoothness = 1;

		this.Load += new EventHandler(this.Ticker_Load);
		this.MouseHover += new EventHandler(this.TickerMouseHover);			
		this.MouseEnter += new EventHandler(this.TickerMouseEnter);
		this.MouseLeave += new EventHandler(this.TickerMouseLeave);
		this.MouseDown += new MouseEventHandler(this.TickerMouseDown);
		this.MouseMove += new MouseEventHandler(this.TickerMouseMove);
		this.TopMost = true;
		
		//Force a redraw after the form is resized
		this.ResizeRedraw = true;

		//Transparency level 0..1
		this.Opacity = 0.6;
	}

	//Show the About dialog while the ticker is paused
	private void menuItemAbout_Click(Object Sender, EventArgs Args)	
	{
		// Cleared while the modal dialog is open so mouse leave and feed callbacks do not restart
		// the ticker; a ticker the user stopped stays stopped afterwards.
		bool bWasRunning = this._bShouldRunTicker;
		this._bShouldRunTicker = false;	//skip other status calls

		StopTicker();

		About dlg = new About();
		dlg.ShowDialog(this);
	

		// Restarts without rebuilding the bitmap, since nothing about the layout has changed.
		this._bShouldRunTicker = bWasRunning;
		if (_bShouldRunTicker)
			this.StartTicker (_preferences, false);
	}

	//Handle option involving changes
	private void menuItemOptions_Click(Object Sender, EventArgs Args)
	{
		bool bRefresh = false;	//requires a full refresh
		bool bWasRunning = this._bShouldRunTicker;	//a ticker the user stopped stays stopped

		StopTicker();
		this._bShouldRunTicker = false;
		
		//Show the options dialog, and allow handling of the style and URI changes
		OptionsDialog dlg = new OptionsDialog(_preferences);
		
		// Launch a modal dialog... we preset its two main tabs
		Font pFont = new System.Drawing.Font (_preferences.font_name, 
			_preferences.font_size, (System.Drawing.FontStyle) _preferences.font_style);

		dlg.TickerFont = pFont;
		dlg.ScrollSpeed = _preferences.scrollspeed;
		dlg.AppBarPosition = _preferences.dockStyle;
		dlg.RSSDownloadInterval = _preferences.rssdownloadInterval;
		dlg.FormOpacity = _preferences.opacity;
		dlg.RetryFailedDownloads = _preferences.retryFailedDownloads;
		dlg.StatusText = GetStatusText ();

		//HTML stripping state
		dlg.ExcludeDescription = _preferences.excludeDescription;	//only show headline
		dlg.UseSingleLine = _preferences.useSingleLine;
		dlg.ExcludeTitle = _preferences.excludeTitle;
		dlg.UseBackgroundImage = _preferences.use_background_image;

		//firewall settings
		dlg.FirewallConfig = _preferences.firewall_conf;
		dlg.UseFirewall = _preferences.firewall_usage;
		
		//Show the feedslist
		dlg.PopulateView (_pHandler._feedsTable);

		dlg.ShowDialog();
		
		if (dlg.DialogResult == System.Windows.Forms.DialogResult.OK)
		{
			// Switching lines, background image, or description or title exclusion changes the
			// layout, so each forces a full rebuild.
			bRefresh = dlg.PreferencesChanged;
			Font pNewFont = dlg.TickerFont;
			
			//Style 
			_preferences.font_name = pNewFont.Name;
			_preferences.font_size = pNewFont.SizeInPoints;
			_preferences.font_style = (Int32)pNewFont.Style;

			//Refresh render for description display, title display
			if (_preferences.useSingleLine != dlg.UseSingleLine)
			{
				_preferences.useSingleLine = dlg.UseSingleLine ;
				bRefresh = true;
			}
			if (_preferences.use_background_image != dlg.UseBackgroundImage)
			{
				_preferences.use_background_image = dlg.UseBackgroundImage;
				bRefresh = true;
			}

			if (_preferences.excludeDescription != dlg.ExcludeDescription)
			{
				_preferences.excludeDescription = dlg.ExcludeDescription;
				bRefresh = true;
			}
			if (_preferences.excludeTitle != dlg.ExcludeTitle)
			{
				_preferences.excludeTitle = dlg.ExcludeTitle;
				bRefresh = true;
			}
			_preferences.retryFailedDownloads = dlg.RetryFailedDownloads;
			

			//Set variables for speed
			_preferences.scrollspeed = dlg.ScrollSpeed;

			_preferences.dockStyle = dlg.AppBarPosition;
			
			if (_preferences.rssdownloadInterval != dlg.RSSDownloadInterval)
			{
				_preferences.rssdownloadInterval = dlg.RSSDownloadInterval;
				//refresh timer class which calls RefreshFeeds
				_pHandler.ChangeRefreshMin (_preferences.rssdownloadInterval);
			}					
			
			//Immediate effect possible
			_preferences.opacity = dlg.FormOpacity;
			this.Opacity = _preferences.opacity;
			// The dock side is stored now; the bar moves only when the shell next repositions it.
			this._appBarDock = _preferences.dockStyle;

			// firewall proxy settings 			
			_preferences.firewall_usage = dlg.UseFirewall;
			_preferences.firewall_conf = dlg.FirewallConfig;
							
			// The refresh starts before the list is saved, so a download may run while the file is
			// being written.
			if (dlg.FeedsChanged)
			{
				//Sweep and re-download all feeds--could take a while
				_pHandler.AsyncRefreshfeeds(true);
									
				//Just overwrite all data in the feeds file
				String szUserPath = _pHandler.GetUserPath("RSSNewsTicker\\");
				StringBuilder sb = new StringBuilder();
				sb.Append(szUserPath);
				sb.Append("rssnewsticker.xml");
				String xmlFeed = sb.ToString();

				_pHandler.SaveFeedlist(xmlFeed, new 
					System.Xml.Schema.ValidationEventHandler(this.ValidationCallbackOne));
			}
				
		}//if IDOK
		dlg.Dispose();
		pFont.Dispose();
		
		//restart ticker; one the user stopped takes the new layout and stays stopped
		this.StartTicker (_preferences, bRefresh);
		this._bShouldRunTicker = bWasRunning;
		if (!bWasRunning)
			this.StopTicker();

	}//Options

	//Exit from app
	private void menuItemExit_Click(Object Sender, EventArgs Args)
	{
		if (MessageBoxHandler.ShowBoxYesNo("Are you sure you want to exit?"))
		{ 
			//shutdown ticker
			StopTicker();
		
			//Unregister so the shell stops sending appbar notifications
			UnregisterAppBar();
		
			//Save preferences:
			SavePreferences();

			Application.Exit();
		}
	}
	
	//Start the ticker after suspended
	private void menuItemStart_Click(Object Sender, EventArgs Args)
	{
		if (!_bShouldRunTicker)
		{
			_bShouldRunTicker = true;
			this.StartTicker (_preferences, false);
		}
	}
	
	//Stop the ticker 
	private void menuItemStop_Click(Object Sender, EventArgs Args)
	{
		_bShouldRunTicker = false;
		this.StopTicker();
	}	
	
	//Refresh Now...
	private void menuItemRefresh_Click (Object Sender, EventArgs Args)
	{
		_pHandler.AsyncRefreshfeeds(true);
	}



	//-------------------------------------- Mouse event handlers
	private void TickerMouseEnter (Object Sender, EventArgs Args)
	{
		// Scrolling pauses under the pointer so an item can be picked; the leave handler resumes
		// it unless the user chose Stop.
		StopTicker();

		//Hand cursor
		this.Cursor = Cursors.Hand;

	}
	private void TickerMouseLeave (Object Sender, EventArgs Args)
	{
		if (_bShouldRunTicker)
			StartTicker (_preferences, false);
	}

	//A left click hands the link of the headline under the pointer to the browser
	private void TickerMouseDown(Object Sender, MouseEventArgs Args)
	{
		if (Args.Button != MouseButtons.Left || _pFeedsList == null || m_nTickerWidth <= 0)
			return;
		// The strip is scrolled by the offset and repeats every m_nTickerWidth pixels.
		int x = (Args.X + System.Math.Abs(GetScrollOffset())) % m_nTickerWidth;
		foreach (rssFeed feed in new System.Collections.ArrayList(_pFeedsList.Values))
		{
			if (!feed.enabled)
				continue;
			foreach (CRSSDataItem item in new System.Collections.ArrayList(feed._itemsTable.Values))
			{
				if (x >= item._leftExtent && x < item._rightExtent)
				{
					LaunchLink(item.Link);
					return;
				}
			}
		}
	}

	//------------------------ TickerMouseMove-
	private void TickerMouseMove(Object Sender, MouseEventArgs Args)
	{
		_lastMousePosition = new Point(Args.X, Args.Y);
	}

	
	private void Ticker_Load(Object Sender, EventArgs Args)
	{
		// The bar is registered before the handler exists, so it is docked before the first feeds
		// arrive.
		RegisterAppBar(_preferences.dockStyle);

		//Pass a handle to the function to call on updated RSS feeds
		CRSSHandler.UpdatedFeedsCallback pCallback = new CRSSHandler.UpdatedFeedsCallback(this.UpdatedFeedsCallback);
		
		// The handler timer starts now, and its first refresh comes one interval later; RunTicker
		// gives the initial content.
		_pHandler = new CRSSHandler(pCallback, this._preferences.rssdownloadInterval, _preferences);
		
		//run the main ticker engine
		_runTicker = new Thread(new ThreadStart(RunTicker));
		// Runs off the UI thread; RunTicker hands the form state and the ticker start back to it.
		_runTicker.Start();
	}

	//---------- TickerMouseHover--
	private void TickerMouseHover(Object Sender, EventArgs Args)
	{
		StopTicker();

		// The pause holds while the pointer stays over the ticker; leaving resumes it.
		if (_bShouldRunTicker && !ClientRectangle.Contains(PointToClient(Cursor.Position)))
			StartTicker (_preferences, false);

	}

	//Launch a link in default browser
	private bool LaunchLink (String pszLink)
	{
		// launch start page for link
		try
		{
			Uri uri;
			// Only absolute http and https links are passed on, so a feed cannot make the shell
			// open a file or another scheme.
			if (!Uri.TryCreate(pszLink, UriKind.Absolute, out uri) ||
				(uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
				return false;
			return (Process.Start(new ProcessStartInfo(uri.AbsoluteUri)) != null);
		}
		catch (Exception pE)
		{ MessageBoxHandler.ShowBoxError(pE.Message); }

		return false;
	}

	private String GetStatusText ()
	{
		return _pStatusText;
	}
	private void SetStatusText (String pStatus)
	{
		_pStatusText = pStatus;
	
		this._pToolTip.SetToolTip (this, pStatus);
		this._pToolTip.Active = true;
	}

	//Save the preferences to the user's application data folder
	public void SavePreferences()
	{
		StringBuilder sb = new StringBuilder();
		String szUserPath = _pHandler.GetUserPath("RSSNewsTicker\\");
		sb.Append(szUserPath);
		sb.Append("prefs.xml");
		String xmlFile = sb.ToString();
		
		try
		{
			XmlSerializer xs = new XmlSerializer(typeof(preferences));
			// Overwrites prefs.xml; only the schema and file-not-found errors are caught, so other
			// I/O errors propagate to the caller.
			using (XmlWriter w = new XmlTextWriter(new FileStream(xmlFile, FileMode.Create),
				new System.Text.UTF8Encoding()))
			{
				xs.Serialize(w, _preferences);
				w.Close();
			}
		}
		catch(System.Xml.Schema.XmlSchemaException ex)
		{
			System.Console.WriteLine(ex.Message);
		}
		catch (System.IO.FileNotFoundException fe)
		{
			System.Console.WriteLine(fe.FileName);
		}

	}

	//Private data
	private MenuItem _menuItemRefresh;
	private MenuItem _menuItemExit;
	private MenuItem _menuItemOptions;
	private MenuItem _menuItemAbout;
	private MenuItem _menuItemStart;
	private MenuItem _menuItemStop;

	private System.Windows.Forms.ContextMenu _contextMenu;

	private CRSSHandler _pHandler;

	private System.Text.StringBuilder _szTickerText;
	
	private Thread _runTicker;

	private Boolean _bMouseDown;
	private ToolTip _pToolTip;	//need a tooltip from ticker id
	private Point _lastMousePosition;

	private bool _bShouldRunTicker;	//disabled on event to user select stop or to exit
	private preferences _pPrefs; //generic preferences including fonts, refresh interval etc.
	private String _pStatusText;

}//class CNewsTicker

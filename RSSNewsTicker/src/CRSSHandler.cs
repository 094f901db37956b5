/*  DESCRIPTION: Creates, monitors, and handles a list of RSS feeds 
*****************************************************************/
using System;
using System.Xml;
using System.Collections;
using System.IO;
using System.Threading;	//timer
using System.Diagnostics;  //System.Diagnostics.Trace.WriteLine
using System.Text;
using System.Net;
using System.Drawing;
using System.Xml.Serialization;
using System.Xml.Schema;
using RSSNewsTicker;

internal partial class CRSSHandler
{
	public CRSSHandler(UpdatedFeedsCallback updatedFeedsCallback, Int32 iIntervalMin, 
		preferences preferences)
	{
		pCallback = updatedFeedsCallback;
		_feedsTable = new SortedList();
		TimerCallback tcb = new TimerCallback(RefreshFeeds);

		//Create a new timer thread that will refresh after the interval and then continue forever
		Int32 iIntervalInMS = iIntervalMin * 60000;//60seconds * 1000milliseconds
		// Both the first due time and the period are the interval, so the first timer refresh
		// comes one full interval after construction, not at once. For 30 minutes: 30 * 60000 =
		// 1,800,000 ms. Past about 35,791 minutes the Int32 product overflows.
		_timer = new Timer(tcb, this, iIntervalInMS, iIntervalInMS);
		_preferences = preferences;
		_mutex = new Mutex();
	}
	

	//Refresh data in all active RSS feeds, started on its own thread
	private void RefreshFeeds ()
	{	
		// Thread entry for a manual refresh; passes true, while the timer path passes false.
		RefreshFeeds (true);

		if (pCallback != null)
			pCallback(this);	//callback which should call this.GetLatestFeed ()
	}

	//Prototype must match the TimerCallback delegate used by the timer
	private void RefreshFeeds (object obj)
	{	
		CRSSHandler pHandler = (obj) as CRSSHandler;

		// The timer passes the handler as its state object, so this cast succeeds; the callback
		// runs on a thread pool thread, not the UI thread.
		pHandler.RefreshFeeds (false);

		if (pHandler.pCallback != null)
			pHandler.pCallback(pHandler);	//callback which should call this.GetLatestFeed ()
	}		
		


	//Read the feed list into _feedsTable (keyed by title) and download the enabled feeds
	public void LoadFeedlist(String xmlFeed, ValidationEventHandler veh)
	{
		_pfeeds = new feeds();
		if (File.Exists(xmlFeed))
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ValidationEventHandler += veh;
			XmlSerializer xs = new XmlSerializer(typeof(feeds));
			using (XmlReader r = XmlReader.Create(xmlFeed, settings))
				_pfeeds = (feeds)xs.Deserialize(r);
		}
		foreach (rssFeed feed in _pfeeds.feed)
		{
			feed._itemsTable = new SortedList();
			_feedsTable[feed.title] = feed;
		}
		RefreshFeeds(false);
	}

	//Download and parse every enabled feed; disabled feeds lose their items
	private void RefreshFeeds (bool force_download)
	{
		_mutex.WaitOne();
		try
		{
			foreach (rssFeed feed in new ArrayList(_feedsTable.Values))
			{
				if (!feed.enabled)
				{
					RemoveItemsFromFeed(feed);
					continue;
				}
				// A failed download is tried once more when the preferences ask for it.
				int iTries = _preferences.retryFailedDownloads ? 2 : 1;
				for (int i = 0; i < iTries; i++)
				{
					try
					{
						DownloadFeed(feed);
						break;
					}
					catch (Exception pE)
					{
						feed.statusMessage = pE.Message;
					}
				}
			}
		}
		finally
		{
			_mutex.ReleaseMutex();
		}
	}

	private void DownloadFeed (rssFeed feed)
	{
		System.Net.HttpWebRequest request = 
			System.Net.WebRequest.Create(feed.link) as System.Net.HttpWebRequest;
		request.Timeout = 60*1000;
		SetupProxy(_preferences, request);

		XmlDocument xmlFeed = new XmlDocument();
		xmlFeed.XmlResolver = null;
		using (WebResponse response = request.GetResponse())
			xmlFeed.Load(response.GetResponseStream());

		FeedInfo info = ParseFeed(feed, xmlFeed);
		SortedList itemsTable = new SortedList();
		foreach (CRSSDataItem item in info._itemsList)
			itemsTable.Add(item.ItemNumberInFeed, item);
		feed._itemsTable = itemsTable;

		XmlNode imageUrl = xmlFeed.SelectSingleNode("//*[local-name()='image']/*[local-name()='url']");
		Image image = (imageUrl != null) ? CreateImageForFeed(imageUrl.InnerText.Trim()) : null;
		// The replaced image is disposed while the strip cannot be drawing it.
		lock (feed)
		{
			if (feed._image != null)
				feed._image.Dispose();
			feed._image = image;
		}

		feed.lastretrieved = DateTime.Now;
		feed.statusMessage = "OK";
	}

	//RSS 0.9x/2.0 and RSS 1.0 items: the known elements go to their fields, the others to
	//_OptionalElements
	private FeedInfo ParseFeed (rssFeed feed, XmlDocument xmlFeed)
	{
		ArrayList itemsList = new ArrayList();
		foreach (XmlNode node in xmlFeed.SelectNodes("//*[local-name()='item']"))
		{
			String title = null, link = null, description = null, subject = null;
			DateTime date = DateTime.MinValue;
			SortedList optional = new SortedList();
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType != XmlNodeType.Element)
					continue;
				String text = child.InnerText.Trim();
				switch (child.LocalName)
				{
					case "title": title = text; break;
					case "link": link = text; break;
					case "description": description = text; break;
					case "pubDate":
					case "date": DateTime.TryParse(text, out date); break;
					case "subject":
					case "category": subject = text; break;
					default: optional[child.Name] = text; break;
				}
			}
			CRSSDataItem item = new CRSSDataItem(feed, title, link, description, date, subject,
				_preferences, itemsList.Count);
			item._OptionalElements = optional;
			itemsList.Add(item);
		}
		return new FeedInfo(xmlFeed, itemsList);
	}

	//Send the request directly, through the system proxy, or through the manual proxy
	public void SetupProxy(preferences prefs, HttpWebRequest request)
	{
		switch (prefs.firewall_usage)
		{
			case tFIREWALL_USAGE.IE:
				request.Proxy = WebRequest.GetSystemWebProxy();
				request.Proxy.Credentials = CredentialCache.DefaultCredentials;
				break;
			case tFIREWALL_USAGE.MANUAL:
				firewall conf = prefs.firewall_conf;
				WebProxy proxy = new WebProxy(conf.ip_address, Convert.ToInt32(conf.port));
				proxy.BypassProxyOnLocal = conf.bypass_local;
				if (conf.user != null && conf.user.Length > 0)
					proxy.Credentials = new NetworkCredential(conf.user, conf.password, conf.domain);
				request.Proxy = proxy;
				break;
			default:
				request.Proxy = null;
				break;
		}
	}

	//Clear the list of RSS items from a preexisting feed and reset its retrieval time
	private void RemoveItemsFromFeed(rssFeed feed)
	{
		// Setting the retrieval time to DateTime(0) makes the feed look as if it was never
		// fetched.
		feed._itemsTable.Clear();

		feed.lastretrieved = new DateTime (0);
	
	}

	// We can load an <image> URi that accompanies an RSS feed stream for display.
	private Image CreateImageForFeed (string szLink)
	{
		System.Net.HttpWebRequest request = 
			System.Net.WebRequest.Create(szLink) as System.Net.HttpWebRequest;
		// 60*1000 ms = 60 seconds before the image request times out.
		request.Timeout = 60*1000;
		SetupProxy(_preferences, request); //added for firewall support

		using (System.Net.HttpWebResponse response = 
			request.GetResponse() as System.Net.HttpWebResponse)
		{
			// Any status but OK gives null; the caller owns the returned image and must dispose it.
			if ( response.StatusCode == System.Net.HttpStatusCode.OK )
			{
				// The image is made from a copy of the body, so the response and its connection
				// are let go here.
				MemoryStream body = new MemoryStream();
				response.GetResponseStream().CopyTo(body);
				// remember to dispose of your bitmaps after we're through
				return Image.FromStream(body);
			}
		}

		return null; 
	}

	public int test()
	{
		pCallback(this);
		return 0;
	}
	
	public void SaveFeedlist(String xmlFeed, ValidationEventHandler veh)
	{
		try
		{
			//Copy the sorted list of rssFeeds to the serializable structure
			_pfeeds.feed.Clear();
			// Items are copied in key order from the sorted table, so the saved file lists feeds
			// sorted by key.
			for (int i=0; i<_feedsTable.Count; i++)
			{
				_pfeeds.feed.Add(_feedsTable.GetByIndex(i));
			}
			XmlSerializer xs = new XmlSerializer(typeof(feeds));
			// FileMode.Create truncates an existing file; if serialization throws, the file is
			// still closed, though a partial file may stay.
			using (XmlWriter w = new XmlTextWriter(new FileStream(xmlFeed, FileMode.Create), 
				new System.Text.UTF8Encoding()))
			{
				xs.Serialize(w, _pfeeds);
				w.Close();
			}
		}
		// The user is told that the feed list was not saved.
		catch(System.Xml.Schema.XmlSchemaException ex)
		{
			XmlFeeds.MessageBoxHandler.ShowBoxError(ex.Message);
		}
		catch (System.IO.FileNotFoundException fe)
		{
			XmlFeeds.MessageBoxHandler.ShowBoxError(fe.Message);
		}

	}

	public void ValidationCallbackOne (object sender, System.Xml.Schema.ValidationEventArgs args) 
	{
	}
	
	public String GetUserPath(String appname)
	{
		//Find the Application Data path for user - create it if not there
		String appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
		String userFilesPath = Path.Combine(appDataPath, appname);
		// Creates the per-user folder on first use, so callers can write into the returned path
		// straight away.
		if (!Directory.Exists(userFilesPath))
			Directory.CreateDirectory(userFilesPath);
		
		return userFilesPath;
	}

	//Just start a thread to populate this._feedstable
	public void AsyncRefreshfeeds(bool force_download)
	{
		// Each call starts a new thread; two quick calls start two refreshes, which take turns on _mutex.
		Thread t = new Thread(new ThreadStart(RefreshFeeds));
		t.Start(); //quick for download
	}

	//Change the interval of the timer that calls the RefreshFeeds delegate
	public void ChangeRefreshMin (Int32 iIntervalMin)
	{
		// Same minutes-to-ms conversion as the constructor; Change resets both the due time and
		// the period, so the next refresh comes one full interval from now.
		Int32 iIntervalInMS = iIntervalMin * 60000;//60seconds * 1000milliseconds
		_timer.Change (iIntervalInMS, iIntervalInMS);
	} 

	/// <summary>
	/// The bool result is not read by the handler.
	/// </summary>
	public delegate bool UpdatedFeedsCallback (CRSSHandler RssHandler);
	private UpdatedFeedsCallback pCallback;

	//to validate the feeds XML file: performance hit
	private System.Xml.Schema.XmlSchema feedsSchema;




	//The users
	private feeds _feeds;	//used to het the xml serializer on our structure

	public SortedList _feedsTable;	//The RSS feeds we track: from the serializer
	public feeds _pfeeds;		//list of feed objects for serializer

	Timer _timer;	//reating thread to kick of update with async downloads

	private preferences _preferences;
	System.Threading.Mutex _mutex;
	String _password;	//needed for downloading CDF files - deprecated.

}

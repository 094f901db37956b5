/*  DESCRIPTION: The settings (prefs.xml) and the feed list (rssnewsticker.xml), as XmlSerializer
				writes and reads them.
*****************************************************************/
using System;
using System.Collections;
using System.Xml.Serialization;

namespace RSSNewsTicker
{
	public enum tFIREWALL_USAGE
	{
		None,
		IE,
		MANUAL
	}

	/// <summary>
	/// Each byte starts at zero, so a new color is black. The background default below sets white
	/// explicitly.
	/// </summary>
	public class color
	{
		public byte r;
		public byte g;
		public byte b;
	}

	public class firewall
	{
		public string ip_address = "";
		public string port = "";
		public string user = "";
		public string password = "";
		public string domain = "";
		public bool bypass_local;
	}

	/// <summary>
	/// XmlSerializer builds this with the constructor and overwrites only the elements it reads.
	/// These initialisers therefore stand for anything missing from prefs.xml.
	/// </summary>
	public class preferences
	{
		public int scrollspeed = 50;		//ms between scroll ticks
		public int scrollsmoothness = 1;	//pixels per scroll tick
		public float opacity = 0.6f;
		public string font_name = "DejaVu Sans";
		public float font_size = 10;
		public int font_style = 0;
		public color text_color = new color();
		public color background_color = new color { r = 255, g = 255, b = 255 };
		public bool use_background_image;
		public string background_image;
		public int descriptionLength = 100;
		public bool useSingleLine;
		public bool excludeDescription;
		public bool excludeTitle;
		/// <summary>
		/// The Options dialog accepts only 1 (Top) and 3 (Bottom).
		/// </summary>
		public int dockStyle = 1;			//Left, Top, Right, Bottom
		public int rssdownloadInterval = 10;	//minutes
		public bool retryFailedDownloads = true;
		public tFIREWALL_USAGE firewall_usage = tFIREWALL_USAGE.None;
		public firewall firewall_conf = new firewall();
	}

	public class rssFeed
	{
		public string title;
		public string link;
		public bool enabled = true;
		public string statusMessage;
		public DateTime lastretrieved;

		/// <summary>
		/// Not serialised: items and image are rebuilt by each download.
		/// </summary>
		[XmlIgnore]
		public SortedList _itemsTable = new SortedList();	//downloaded items, in feed order
		[XmlIgnore]
		public System.Drawing.Image _image;	//the channel image, when the feed has one
	}

	public class feeds
	{
		/// <summary>
		/// Writes each rssFeed as its own feed element directly under the root, with no wrapping
		/// array element.
		/// </summary>
		[XmlElement("feed", typeof(rssFeed))]
		public ArrayList feed = new ArrayList();
	}
}

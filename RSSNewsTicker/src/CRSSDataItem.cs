/*  DESCRIPTION: Represents an RSS item in a news feed
*****************************************************************/

using System;
using System.Drawing;	//Point
using System.Drawing.Text;	//TextRenderingHint
using RSSNewsTicker;

/// <summary>
/// Summary description for CRSSDataItem.
/// </summary>
//Simple class that implements the ITickerData interface, adding important fields of data needed
//for tracking our RSS items
internal partial class CRSSDataItem : ITickerData, ICloneable
{
	/// <summary>
	/// Built from feed name, title and link, so the same headline from two feeds still gives
	/// distinct keys.
	/// </summary>
	private String _key;	//combo of feedname+title+link

	
	//Implement ITickable data interface to allow ticker to mix up these items
	//with other kinds of data: (advertisements)
	public override String Link
	{
		//Ticket can display a link in a status bar
		get {return __link; }
	}
	public String Key
	{
		get {return _key; }
	}
	public override rssFeed Feed
	{
		get {return _feed; }
	}
	public override int ItemNumberInFeed
	{
		get {return _iItemNumber;}
	}




	public CRSSDataItem()
	{
	}

	public CRSSDataItem(rssFeed feed, String title, String link, String description, DateTime date,
		String subject, preferences prefs, int iItemNumber)
	{
		_feed = feed;
		_title = title;
		__link = link;
		_description = description;
		_date = date;
		_subject = subject;
		_preferences = prefs;
		_iItemNumber = iItemNumber;
		_OptionalElements = new System.Collections.SortedList();
		_key = feed.title + title + link;
	}

	//Title, then unless excluded the description without its HTML markup, cut to the description
	//length: on the same line, or on a second line
	public override String String
	{
		get
		{
			if (_preferences.excludeDescription || _description == null)
				return _title;
			String description = System.Text.RegularExpressions.Regex.Replace(_description, "<[^>]*>", " ");
			description = System.Net.WebUtility.HtmlDecode(description);
			description = System.Text.RegularExpressions.Regex.Replace(description, @"\s+", " ").Trim();
			if (description.Length > _preferences.descriptionLength)
				description = description.Substring(0, _preferences.descriptionLength);
			return _title + (_preferences.useSingleLine ? " - " : "\n") + description;
		}
	}

	/// <summary>
	/// Copies the fields through the constructor, then clones the optional elements list so the
	/// copy can be changed without touching the source; _OptionalElements must not be null here.
	/// </summary>
	public virtual Object Clone ()
	{
		CRSSDataItem pItem = new CRSSDataItem (_feed, _title, __link,
			_description, _date, _subject, _preferences, _iItemNumber);	
		// SortedList.Clone is shallow: the copy gets its own list, but the stored element objects
		// are shared.
		pItem._OptionalElements = _OptionalElements.Clone() as System.Collections.SortedList;
		pItem._beenRead = _beenRead;
		return pItem; 
	}


	private int _iItemNumber;	//number within feed 
	
	public rssFeed _feed;			//parent feed
	//self descriptive
	public String _title;
	public String __link;	//member name is link: is property name for Linkable interface
	public String _description;
	public DateTime _date;
	public String _subject;
	public System.Collections.SortedList _OptionalElements;

	//Allow these to be used when removing an item from ticker display
	public bool _beenRead;
	/// <summary>
	/// _location and the extents are pixel positions filled in while drawing, used to find which item
	/// sits under a ticker position.
	/// </summary>
	public Point _location;	//location of item in ticker (left edge)
	public int _titleLength;
	public int _leftExtent;
	public int _rightExtent;
	public preferences _preferences;
}

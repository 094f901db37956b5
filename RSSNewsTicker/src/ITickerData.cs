/*  DESCRIPTION: Interface class for parent items that could be displayed in ticker
*****************************************************************/

using System;
using System.Windows.Forms;
using RSSNewsTicker;

/// <summary>
/// Summary description for ITickerData.
/// </summary>
internal abstract class ITickerData
{

	//Abstract Public  methods
	// Get text to display in ticker
	public abstract String String
	{get;}

	// Get link to display when selected
	public abstract String Link
	{get;}

	//Ticker may display list of sources
	public abstract rssFeed Feed
	{get;}
	/// <summary>
	/// Position of the item inside its parent feed, for callers that need to find the item again
	/// after the feed is reloaded.
	/// </summary>
	public abstract int ItemNumberInFeed
	{get;}
}

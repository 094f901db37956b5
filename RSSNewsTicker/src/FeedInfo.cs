/*  DESCRIPTION: Encapsulates an RSS feed and the list of items that it has
*****************************************************************/

using System.Xml;
using System.Collections;

/// <summary>
/// Summary description for FeedInfo.
/// </summary>
internal class FeedInfo
{
	/// <summary>
	/// Holds the parsed feed together with the items taken from it; both come from the caller and
	/// are stored as given.
	/// </summary>
	public XmlDocument _xmlFeed;
	public ArrayList _itemsList;

	public FeedInfo(XmlDocument xmlFeed, ArrayList itemsList)
	{
		_xmlFeed = xmlFeed;
		_itemsList = itemsList;
	}

}

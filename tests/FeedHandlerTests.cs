/*
 * Drives CRSSHandler against a local FeedServer. Each test writes a feed list of server URLs into
 * its own user folder, and Load then builds a handler and loads that list. The assertions read the
 * downloaded items right after Load returns, so they rely on the downloads having finished by
 * then. The refresh callback only sets _refreshed, which the refresh test waits on.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using RSSNewsTicker;
using Xunit;

// The feed handler: loading the list, downloading and parsing, refreshing, and the proxy.
public class FeedHandlerTests : IDisposable
{
	readonly UserFolder _folder = new UserFolder();
	readonly FeedServer _server = new FeedServer();
	readonly preferences _prefs = new preferences();
	bool _refreshed;

	public void Dispose()
	{
		_server.Dispose();
		_folder.Dispose();
	}

	CRSSHandler Load(params string[] titleAndFile)
	{
		// Even positions are titles and odd positions are file names, which become server URLs;
		// the pair "A", "a.xml" lists feed A at the server's URL for a.xml.
		_folder.Feeds(titleAndFile.Select((x, i) => i % 2 == 0 ? x : _server.Url(x)).ToArray());
		CRSSHandler handler = new CRSSHandler(h => _refreshed = true, 10, _prefs);
		handler.LoadFeedlist(_folder.File("rssnewsticker.xml"), null);
		return handler;
	}

	static CRSSDataItem[] Items(CRSSHandler handler, string title)
	{
		return ((rssFeed)handler._feedsTable[title])._itemsTable.Values.Cast<CRSSDataItem>().ToArray();
	}

	[Fact]
	public void Rss2AndRss1_ItemsInFeedOrderWithTheirElements_AndTheChannelImage()
	{
		_server.PutImage("logo.png");
		// RSS 2.0 keeps its items inside channel and gives the channel image by URL; the second
		// item has a title and nothing else.
		_server.Put("two.xml", "<rss version='2.0'><channel><title>Two</title><image><url>" + _server.Url("logo.png") + "</url></image>" +
			"<item><title>First</title><link>http://127.0.0.1/1</link><description>D1</description>" +
			"<pubDate>Mon, 14 Dec 2026 08:00:00 GMT</pubDate><category>Local</category><author>ann</author></item>" +
			"<item><title>Second</title></item></channel></rss>");
		// RSS 1.0 puts its items beside channel, in the RSS 1.0 default namespace, and carries
		// date, subject and creator as Dublin Core elements.
		_server.Put("one.rdf", "<rdf:RDF xmlns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#' xmlns='http://purl.org/rss/1.0/' " +
			"xmlns:dc='http://purl.org/dc/elements/1.1/'><channel><title>One</title></channel>" +
			"<item><title>Rdf</title><link>http://127.0.0.1/r</link><description>DR</description>" +
			"<dc:date>2026-12-13T18:00:00Z</dc:date><dc:subject>Soft</dc:subject><dc:creator>bob</dc:creator></item></rdf:RDF>");

		CRSSHandler handler = Load("Two", "two.xml", "One", "one.rdf");

		CRSSDataItem[] two = Items(handler, "Two");
		// Items are numbered from 0 in document order.
		Assert.Equal(new[] { "First", "Second" }, two.Select(i => i._title));
		Assert.Equal(new[] { 0, 1 }, two.Select(i => i.ItemNumberInFeed));
		Assert.Equal("http://127.0.0.1/1", two[0].Link);
		Assert.Equal("D1", two[0]._description);
		// Comparing in UTC keeps the check independent of the machine's time zone.
		Assert.Equal(new DateTime(2026, 12, 14, 8, 0, 0), two[0]._date.ToUniversalTime());
		Assert.Equal("Local", two[0]._subject);
		// Elements without a field of their own are kept by name, prefix included for namespaced
		// ones, as dc:creator shows below.
		Assert.Equal("ann", two[0]._OptionalElements["author"]);
		rssFeed feed = (rssFeed)handler._feedsTable["Two"];
		// A 3 by 2 size proves the image was fetched from the server and decoded.
		Assert.Equal(new Size(3, 2), feed._image.Size);
		Assert.Equal("OK", feed.statusMessage);
		Assert.True(feed.lastretrieved > DateTime.Now.AddMinutes(-1));

		CRSSDataItem rdf = Items(handler, "One").Single();
		Assert.Equal("http://127.0.0.1/r", rdf.Link);
		Assert.Equal("DR", rdf._description);
		Assert.Equal(new DateTime(2026, 12, 13, 18, 0, 0), rdf._date.ToUniversalTime());
		Assert.Equal("Soft", rdf._subject);
		Assert.Equal("bob", rdf._OptionalElements["dc:creator"]);
		// A channel without an image element leaves the image null.
		Assert.Null(((rssFeed)handler._feedsTable["One"])._image);
	}

	[Fact]
	public void Refresh_DisabledFeedLosesItsItemsWithoutADownload()
	{
		_server.Put("a.xml", FeedServer.Rss("A", "One"));
		CRSSHandler handler = Load("A", "a.xml");
		rssFeed feed = (rssFeed)handler._feedsTable["A"];
		Assert.Single(feed._itemsTable);
		feed.enabled = false;

		// Disabling and then refreshing must clear the items and reset the last retrieval time to
		// zero. The single request counted afterwards is the one Load made, so the refresh
		// downloaded nothing.
		handler.AsyncRefreshfeeds(true);
		Ui.WaitFor(() => _refreshed);

		Assert.Empty(feed._itemsTable);
		Assert.Equal(new DateTime(0), feed.lastretrieved);
		Assert.Equal(1, _server.Count("a.xml"));
	}

	[Fact]
	public void FailedDownload_ShowsTheError_TriedOnceMoreOnlyWhenRetryIsSet()
	{
		CRSSHandler handler = Load("Missing", "missing.xml");
		// Retry is on by default, so the failing load makes two requests; with retry off the
		// second load adds only one, taking the count from 2 to 3.
		Assert.Equal(2, _server.Count("missing.xml"));
		// The status message is expected to carry the HTTP status code.
		Assert.Contains("404", ((rssFeed)handler._feedsTable["Missing"]).statusMessage);

		_prefs.retryFailedDownloads = false;
		Load("Missing", "missing.xml");
		Assert.Equal(3, _server.Count("missing.xml"));
	}

	[Fact]
	public void Proxy_NoneSystemOrManualWithBypassAndCredentials()
	{
		// SetupProxy is called here with no download, so no refresh callback is passed.
		CRSSHandler handler = new CRSSHandler(null, 10, _prefs);
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1/");

		// The same request is reconfigured at each step, so every check also shows that the new
		// setting replaces the old one; with no firewall the proxy is null.
		handler.SetupProxy(_prefs, request);
		Assert.Null(request.Proxy);

		// System proxy mode uses the logged-in user's default credentials.
		_prefs.firewall_usage = tFIREWALL_USAGE.IE;
		handler.SetupProxy(_prefs, request);
		Assert.NotNull(request.Proxy);
		Assert.Same(CredentialCache.DefaultCredentials, request.Proxy.Credentials);

		_prefs.firewall_usage = tFIREWALL_USAGE.MANUAL;
		_prefs.firewall_conf = new firewall { ip_address = "127.0.0.1", port = "3128", bypass_local = true };
		handler.SetupProxy(_prefs, request);
		WebProxy proxy = (WebProxy)request.Proxy;
		// The address and port are combined into an http URI.
		Assert.Equal(new Uri("http://127.0.0.1:3128/"), proxy.Address);
		Assert.True(proxy.BypassProxyOnLocal);
		// Without a user name there are no credentials. Once user, password and domain are set,
		// they arrive together in a NetworkCredential.
		Assert.Null(proxy.Credentials);

		_prefs.firewall_conf.user = "u";
		_prefs.firewall_conf.password = "p";
		_prefs.firewall_conf.domain = "d";
		handler.SetupProxy(_prefs, request);
		NetworkCredential credential = (NetworkCredential)request.Proxy.Credentials;
		Assert.Equal(new[] { "u", "p", "d" }, new[] { credential.UserName, credential.Password, credential.Domain });
	}
}

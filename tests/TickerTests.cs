/*
 * These tests drive a started ticker window through docking and scrolling, off-thread loading and
 * refreshing, pausing and resuming, click hit testing across the wrap, feed and image refreshes,
 * the About box, and exit. Each test first calls Start from the StartedTicker base, with feed
 * names or with preferences. It then reaches private handlers and fields by name through the Ui
 * helpers. Where the window changes on its own, the test polls the result with Ui.WaitFor.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RSSNewsTicker;
using Xunit;

// The ticker window as the program starts it: docked, downloading, drawing and answering the user.
public class TickerTests : StartedTicker
{
	[Fact]
	public void Start_DocksAtTheTopAndScrollsTheHeadlinesOfTheFeedList()
	{
		CNewsTicker ticker = Start("A", "B");

		Assert.Equal(new[] { "A1", "B1" }, Shown());
		// This is the expected strip height: the font height rounded up, doubled, plus two. A
		// height of 15 gives 32. The strip is expected at the screen's top-left corner and as wide
		// as the primary screen.
		int twoLines = (int)Math.Ceiling((double)new Font("DejaVu Sans", 10).Height) * 2 + 2;
		Ui.WaitFor(() => ticker.Bounds == new Rectangle(0, 0, Screen.PrimaryScreen.Bounds.Width, twoLines));
		// The offset is read once and then must fall, which shows the timer is moving the text
		// leftward.
		int offset = ticker.m_nOffset;
		Ui.WaitFor(() => ticker.m_nOffset < offset);
	}

	[Fact]
	public void LoadingAndRefreshing_OnTheirOwnThreads_ChangeTheWindowOnlyOnItsThread()
	{
		CNewsTicker ticker = Start("A", "B");
		CRSSHandler handler = Ui.Get<CRSSHandler>(ticker, "_pHandler");
		ticker.StopTicker();
		Func<ThreadStart, Exception> offThread = work =>
		{
			Exception error = null;
			Thread thread = new Thread(() => { try { work(); } catch (Exception e) { error = e; } });
			// Cross-thread checks stay on only while the worker runs. Any direct touch of a
			// control from that thread then throws and is kept in error. The checks are turned off
			// again after Join. A null result means the work touched no control off its thread.
			Control.CheckForIllegalCrossThreadCalls = true;
			thread.Start();
			thread.Join();
			Control.CheckForIllegalCrossThreadCalls = false;
			return error;
		};

		Assert.Null(offThread(ticker.RunTicker));	//as the Load handler starts it
		Assert.Null(offThread(() => ticker.UpdatedFeedsCallback(handler)));	//as a refresh ends
		// StopTicker was called earlier, so an enabled timer shows that RunTicker, started
		// off-thread, restarted scrolling.
		Ui.WaitFor(() => Ui.Get<System.Timers.Timer>(ticker, "m_tmTicker").Enabled);
	}

	[Fact]
	public void PointerOverPauses_LeavingResumes_StopAndStartFromTheMenu()
	{
		CNewsTicker ticker = Start("A", "B");
		System.Timers.Timer timer = Ui.Get<System.Timers.Timer>(ticker, "m_tmTicker");

		Ui.Call(ticker, "TickerMouseEnter", ticker, EventArgs.Empty);
		Assert.False(timer.Enabled);
		Ui.Call(ticker, "TickerMouseLeave", ticker, EventArgs.Empty);
		Assert.True(timer.Enabled);

		// After a menu Stop, leaving the strip must not resume the timer. Only menu Start does.
		Ui.Call(ticker, "menuItemStop_Click", ticker, EventArgs.Empty);
		Ui.Call(ticker, "TickerMouseLeave", ticker, EventArgs.Empty);
		Assert.False(timer.Enabled);
		Ui.Call(ticker, "menuItemStart_Click", ticker, EventArgs.Empty);
		Assert.True(timer.Enabled);
	}

	[Fact]
	public void LeftClickLaunchesTheHeadlineUnderThePointer_AcrossTheWrapRound_HttpOnly()
	{
		_server.Put("a.xml", "<rss><channel><title>A</title>" +
			"<item><title>Web</title><link>http://127.0.0.1/web</link></item>" +
			"<item><title>Mail</title><link>mailto:news@example.invalid</link></item></channel></rss>");
		_folder.Feeds("A", _server.Url("a.xml"));
		preferences prefs = new preferences();
		prefs.excludeTitle = true;
		CNewsTicker ticker = Start(prefs, 2);
		ticker.StopTicker();
		CRSSDataItem mail = (CRSSDataItem)ticker.FeedList.Values.Cast<rssFeed>().First()._itemsTable[1];
		Func<string> box = Ui.AnswerBox("OK");

		// The click sits 2 pixels into Mail's left extent and 5 pixels down, inside the strip.
		MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, mail._leftExtent + 2, 5, 0);

		Ui.Call(ticker, "TickerMouseDown", ticker, click);
		Assert.Null(box());	//refused, not handed on

		// Scrolled so that the strip's end is under "Mail"'s start: the same point is past the wrap, on "Web".
		Ui.Set(ticker, "_nAbsOffset", -(ticker.m_nTickerWidth - mail._leftExtent));
		// Take a strip width of 500 with Mail starting at 120. The offset is then -380, so the
		// strip's end falls at x=120 and the same click is 2 pixels past it.
		Ui.Call(ticker, "TickerMouseDown", ticker, click);
		Assert.NotNull(box());	//handed to the browser: Mono has no URL handler, so its error box
	}

	[Fact]
	public void RefreshNow_EachTimeShowsTheChangedFeedAndItsNewImage_AndAFeedWhoseServerIsDownShowsItsError()
	{
		CNewsTicker ticker = Start("A", "B");
		_server.PutImage("logo.png");
		// This feed is added straight to FeedList, not through the test server. Its status must
		// end as a non-empty message other than OK.
		rssFeed down = new rssFeed { title = "Down", link = "http://127.0.0.1:1/down.xml" };
		ticker.FeedList.Add(down.title, down);
		rssFeed a = (rssFeed)ticker.FeedList["A"];

		// Each image download must let its connection go, or the third refresh waits for one.
		for (int i = 1; i <= 3; i++)
		{
			// The image is null before the first refresh, so the disposal check runs from the
			// second round on.
			Image before = a._image;
			_server.Put("A.xml", "<rss><channel><title>A</title><image><url>" + _server.Url("logo.png") + "</url></image>" +
				"<item><title>Changed" + i + "</title></item></channel></rss>");
			Ui.Call(ticker, "menuItemRefresh_Click", ticker, EventArgs.Empty);
			Ui.WaitFor(() => Shown().SequenceEqual(new[] { "Changed" + i, "B1" }) && a._image != before);
			// The server's count for logo.png equals the round number, so each refresh fetches the
			// image exactly once.
			Assert.Equal(i, _server.Count("logo.png"));
			if (before != null)
				Assert.Throws<ArgumentException>(() => before.Width);	//the replaced image is disposed
		}

		Assert.NotEqual("OK", down.statusMessage);
		Assert.False(string.IsNullOrEmpty(down.statusMessage));
	}

	[Fact]
	public void About_ShowsTheProgramsNameAndVersion_OnTheScreenClearOfTheStrip()
	{
		CNewsTicker ticker = Start("A", "B");
		string text = null;
		Rectangle bounds = Rectangle.Empty;
		Ui.OnDialog("About", about => { text = Ui.Find<Label>(about, l => true).Text; bounds = about.Bounds; Ui.Click(about, "OK"); });

		Ui.Call(ticker, "menuItemAbout_Click", ticker, EventArgs.Empty);

		Assert.Contains("RSSNewsTicker", text);
		Assert.Contains("0.9.6.0", text);
		// The dialog must lie wholly on the primary screen and must not overlap the docked strip.
		Assert.True(Screen.PrimaryScreen.Bounds.Contains(bounds), bounds.ToString());
		Assert.False(bounds.IntersectsWith(ticker.Bounds), bounds.ToString());
	}

	[Fact]
	public void Exit_AskedYes_UnregistersSavesThePreferences_AndTheNextStartRestoresThem()
	{
		CNewsTicker ticker = Start("A", "B");
		// These values are changed only in memory. Reading them back through LoadPreferences after
		// exit shows that exit wrote them.
		ticker._preferences.descriptionLength = 77;
		ticker._preferences.dockStyle = 3;
		Func<string> box = Ui.AnswerBox("Yes");

		Ui.Call(ticker, "menuItemExit_Click", ticker, EventArgs.Empty);

		Assert.Contains("exit", box());
		// Answering Yes must clear the app-bar registration flag.
		Assert.False(Ui.Get<bool>(ticker, "_isAppBarRegistered"));
		preferences saved = CNewsTicker.LoadPreferences();
		Assert.Equal(77, saved.descriptionLength);
		Assert.Equal(3, saved.dockStyle);
		Assert.Equal("DejaVu Sans", saved.font_name);
	}
}

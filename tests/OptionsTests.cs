/*
 * Runs a full ticker with its own folder and feed server and opens Options through the menu
 * handler. A UI timer changes the dialog and then clicks OK. The tests then check that the ticker,
 * the saved feed list and the items shown follow those changes, waiting wherever a download has to
 * finish first.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RSSNewsTicker;
using XmlFeeds;
using Xunit;

// Options... from the ticker's menu: what the dialog changes is applied on OK.
public class OptionsTests : StartedTicker
{
	/// <summary>
	/// The handler is registered before the menu click, because the click only returns after the
	/// dialog has closed.
	/// </summary>
	void WithOptions(Action<OptionsDialog> change)
	{
		Ui.OnDialog("OptionsDialog", dialog => { change((OptionsDialog)dialog); Ui.Click(dialog, "OK"); });
		Ui.Call(_ticker, "menuItemOptions_Click", _ticker, EventArgs.Empty);
	}

	/// <summary>
	/// The Validating handlers are called by hand because setting Text or SelectedIndex in code
	/// doesn't raise validation.
	/// </summary>
	static void Validate(OptionsDialog dialog, string handler, Control control)
	{
		Ui.Call(dialog, handler, control, new CancelEventArgs());
	}

	[Fact]
	public void OptionsTab_SpeedOpacityDescriptionLinesTitleAndLocation_AppliedOnOk()
	{
		Start("A");

		WithOptions(dialog =>
		{
			// The slider at 20 is expected to give a 20 ms timer interval and the opacity bar at
			// 16 an opacity of 0.8. A description length of 4 cuts "About A1" to "Abou".
			Ui.Get<TrackBar>(dialog, "ScrollSpeedSlider").Value = 20;
			Ui.Get<TrackBar>(dialog, "opacityBar").Value = 16;
			TextBox length = Ui.Get<TextBox>(dialog, "descLengthTextBox");
			length.Text = "4";
			Validate(dialog, "descLengthTextBox_Validating", length);
			Ui.Get<CheckBox>(dialog, "cbSingleLine").Checked = true;
			Ui.Get<CheckBox>(dialog, "cbExcludeTitle").Checked = true;
			ComboBox location = Ui.Get<ComboBox>(dialog, "appbarLocation");
			location.SelectedIndex = 3;
			Validate(dialog, "appbarLocation_Validating", location);
		});

		preferences prefs = _ticker._preferences;
		Assert.Equal(20, _ticker.TimerInterval);
		Assert.Equal(0.8, _ticker.Opacity, 2);
		Assert.Equal(3, prefs.dockStyle);
		// A single line is the font height plus 2 pixels, so the bottom-docked strip must be that
		// tall and span the whole screen width.
		int oneLine = (int)Math.Ceiling((double)new System.Drawing.Font("DejaVu Sans", 10).Height) + 2;
		Ui.WaitFor(() => _ticker.Bounds == new System.Drawing.Rectangle(0, Screen.PrimaryScreen.Bounds.Bottom - oneLine,
			Screen.PrimaryScreen.Bounds.Width, oneLine));
		CRSSDataItem item = (CRSSDataItem)_ticker.FeedList.Values.Cast<rssFeed>().First()._itemsTable[0];
		Assert.Equal("A1 - Abou", item.String);
		// With the feed title excluded the first item starts at x 0.
		Assert.Equal(0, item._leftExtent);	//no feed title before it
	}

	[Fact]
	public void FeedsTab_AddRemoveAndDisable_DownloadedAndSavedOnOk()
	{
		Start("A", "B");
		// C is served before OK so the newly added feed can download once OK applies.
		_server.Put("C.xml", FeedServer.Rss("C", "C1", "C2"));
		string asked = null;

		WithOptions(dialog =>
		{
			ListView list = Ui.Get<ListView>(dialog, "listView1");
			// The third column of a feed row shows its status message, which is OK after a
			// successful download.
			Assert.Equal("OK", list.Items[0].SubItems[2].Text);
			Ui.OnDialog("NewFeedDialog", add =>
			{
				Ui.Get<TextBox>(add, "textTitle").Text = "C";
				Ui.Get<TextBox>(add, "textURL").Text = _server.Url("C.xml");
				Ui.Click(add, "OK");
			});
			Ui.Get<MenuItem>(dialog, "add").PerformClick();
			// Remove acts on the focused row and asks for confirmation; AnswerBox answers Yes and
			// records the question.
			list.FocusedItem = list.Items.Cast<ListViewItem>().First(i => i.Text == "A");
			Func<string> box = Ui.AnswerBox("Yes");
			Ui.Get<MenuItem>(dialog, "remove").PerformClick();
			asked = box();
			// Unchecking B disables it, so it stays in the saved list with enabled false but its
			// item stops showing.
			list.Items.Cast<ListViewItem>().First(i => i.Text == "B").Checked = false;
		});

		Assert.Contains("remove feed: A", asked);
		// Only C's two items remain, since A was removed and B disabled.
		Ui.WaitFor(() => Shown().SequenceEqual(new[] { "C1", "C2" }));
		string saved = File.ReadAllText(_folder.File("rssnewsticker.xml"));
		Assert.DoesNotContain("<title>A</title>", saved);
		Assert.Contains("<title>B</title>", saved);
		Assert.Contains("<enabled>false</enabled>", saved);
		Assert.Contains("<link>" + _server.Url("C.xml") + "</link>", saved);
	}

	[Fact]
	public void Opml_ImportTakesOutlinesWithTitleAndXmlUrl_ARepeatedTitleOnce_ExportWritesTheList()
	{
		Start("A");
		_server.Put("C.xml", FeedServer.Rss("C", "C1"));
		_server.Put("D.xml", FeedServer.Rss("D", "D1"));
		string import = Path.Combine(_folder.Root, "in.opml"), export = Path.Combine(_folder.Root, "out.opml");
		// The file nests one outline in a group and has one outline missing xmlUrl, one missing a
		// title, and C twice. Afterwards the list must be exactly C and D, so A is gone as well.
		File.WriteAllText(import, "<opml><body><outline text='group'>" +
			"<outline title='C' xmlUrl='" + _server.Url("C.xml") + "'/><outline title='No url'/>" +
			"<outline xmlUrl='" + _server.Url("A.xml") + "'/></outline><outline title='C' xmlUrl='" + _server.Url("C.xml") + "'/>" +
			"<outline title='D' xmlUrl='" + _server.Url("D.xml") + "'/></body></opml>");

		WithOptions(dialog =>
		{
			Ui.Get<TabControl>(dialog, "tabControl1").SelectedIndex = 1;
			Ui.ChooseFile(import);
			// Disposing the timer after the click stops it waiting, so it can't catch a later box.
			using (Ui.OnDialog("MessageBoxForm", box => Ui.Click(box, "OK")))	//answers an import error
				Ui.Get<Button>(dialog, "importOpml").PerformClick();
			Ui.ChooseFile(export);
			Ui.Get<Button>(dialog, "exportOpml").PerformClick();
		});

		Assert.Equal(new object[] { "C", "D" }, _ticker.FeedList.Keys.Cast<object>().ToArray());
		// Export writes each feed as an outline with title and xmlUrl attributes.
		Assert.Contains("<outline title='C' xmlUrl='" + _server.Url("C.xml") + "' />", File.ReadAllText(export));
		Ui.WaitFor(() => Shown().SequenceEqual(new[] { "C1", "D1" }));
	}

	[Fact]
	public void ConnectionTab_ManualProxy_CarriesTheDownload()
	{
		// .invalid never resolves: only the proxy can fetch it (and loopback is never proxied).
		_folder.Feeds("P", "http://ticker.invalid/P.xml");
		// No items are awaited: P is put on the server only after start and becomes reachable only
		// once the proxy is set.
		Start(CNewsTicker.LoadPreferences(), 0);
		_server.Put("P.xml", FeedServer.Rss("P", "Proxied"));

		WithOptions(dialog =>
		{
			Ui.Get<RadioButton>(dialog, "manualproxy").Checked = true;
			Ui.Get<TextBox>(dialog, "proxyIP").Text = "127.0.0.1";
			// The feed server doubles as the proxy, on its own listening port.
			Ui.Get<TextBox>(dialog, "port").Text = _server.Port.ToString();
		});

		Ui.WaitFor(() => Shown().SequenceEqual(new[] { "Proxied" }));
		// A proxied request line carries the absolute URL, so the server's log proves the download
		// went through the proxy.
		Assert.Contains("GET http://ticker.invalid/P.xml HTTP/1.1", _server.Requests);
	}
}

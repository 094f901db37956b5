/*
 * Checks OptionsDialog's input rules directly. The private Validating handlers are called with a
 * fresh CancelEventArgs and the Cancel flag is read back. The duplicate-title check is run by
 * answering the New Feed dialog and the message box from UI timers. The dialog starts from default
 * preferences, so any value it puts back is a default.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RSSNewsTicker;
using XmlFeeds;
using Xunit;

// The Options dialog's own rules (XmlFeeds part).
public class OptionsDialogTests : IDisposable
{
	readonly preferences _prefs = new preferences();
	readonly OptionsDialog _dialog;

	public OptionsDialogTests()
	{
		_dialog = new OptionsDialog(_prefs);
	}

	public void Dispose()
	{
		_dialog.Dispose();
	}

	/// <summary>
	/// True means the handler accepted the input by leaving Cancel false.
	/// </summary>
	bool Validate(string handler, Control control)
	{
		CancelEventArgs e = new CancelEventArgs();
		Ui.Call(_dialog, handler, control, e);
		return !e.Cancel;
	}

	[Fact]
	public void DescriptionLength_OneTo254_OtherInputIsPutBack()
	{
		TextBox box = Ui.Get<TextBox>(_dialog, "descLengthTextBox");
		// Zero, 255, a negative number, text, and a number beyond int's range must each be
		// refused. Each time the box returns to the stored 100 and preferences are not marked
		// changed.
		foreach (string wrong in new[] { "0", "255", "-3", "ten", "99999999999" })
		{
			box.Text = wrong;
			Assert.False(Validate("descLengthTextBox_Validating", box));
			Assert.Equal("100", box.Text);
		}
		Assert.False(_dialog.PreferencesChanged);

		// 254 is the top accepted value, and accepting it writes straight into the preferences
		// object.
		box.Text = "254";
		Assert.True(Validate("descLengthTextBox_Validating", box));
		Assert.Equal(254, _prefs.descriptionLength);
		Assert.True(_dialog.PreferencesChanged);
	}

	[Fact]
	public void DownloadInterval_OtherThanWholeMinutesAboveZero_GivesTheStoredInterval()
	{
		TextBox box = Ui.Get<TextBox>(_dialog, "rssInterval");
		// Text or zero gives back the stored 10 minutes rather than an error; this property needs
		// no Validating call.
		foreach (string wrong in new[] { "ten", "0" })
		{
			box.Text = wrong;
			Assert.Equal(10, _dialog.RSSDownloadInterval);
		}
		box.Text = "25";
		Assert.Equal(25, _dialog.RSSDownloadInterval);
	}

	[Fact]
	public void Location_TopOrBottom_LeftAndRightSnapBackToTop()
	{
		ComboBox box = Ui.Get<ComboBox>(_dialog, "appbarLocation");
		// Going by the test name, left (0) and right (2) are refused and reset to top (1), while
		// bottom (3) stays.
		foreach (int side in new[] { 0, 2 })
		{
			_dialog.AppBarPosition = side;
			Assert.False(Validate("appbarLocation_Validating", box));
			Assert.Equal(1, _dialog.AppBarPosition);
		}
		_dialog.AppBarPosition = 3;
		Assert.True(Validate("appbarLocation_Validating", box));
		Assert.Equal(3, _dialog.AppBarPosition);
	}

	[Fact]
	public void NewFeed_WithATitleAlreadyListed_IsRefusedWithAMessage()
	{
		SortedList feeds = new SortedList();
		feeds.Add("A", new rssFeed { title = "A", link = "http://127.0.0.1/a" });
		_dialog.PopulateView(feeds);
		_dialog.Show();
		// Both answers are set up before the click, because the click only returns once the
		// dialogs have closed; their timers run inside the dialogs' loops.
		Ui.OnDialog("NewFeedDialog", add =>
		{
			Ui.Get<TextBox>(add, "textTitle").Text = "A";
			Ui.Get<TextBox>(add, "textURL").Text = "http://127.0.0.1/other";
			Ui.Click(add, "OK");
		});
		Func<string> box = Ui.AnswerBox("OK");

		Ui.Get<MenuItem>(_dialog, "add").PerformClick();

		Assert.Equal("The Title: A already exists in the feed list", box());
		// A refused title leaves the passed list and the list view at one entry each and
		// FeedsChanged false.
		Assert.Single(feeds);
		Assert.Single(Ui.Get<ListView>(_dialog, "listView1").Items);
		Assert.False(_dialog.FeedsChanged);
	}
}

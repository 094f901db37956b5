/*
 * Exercises CTickerControl's drawing without showing it. Items are built straight into a feed's
 * item table, and the strip bitmap comes from the private CreateBitmapFromSortedList. The control
 * gets default preferences and a 300 by 34 client area, and the pixel positions below depend on
 * both.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using RSSNewsTicker;
using Xunit;

// What the strip shows: each item's text, and the feeds laid out and repeated.
public class DrawingTests : IDisposable
{
	readonly CTickerControl _ticker = new CTickerControl();
	readonly preferences _prefs = new preferences();
	readonly rssFeed _feed = new rssFeed { title = "Feed" };

	public DrawingTests()
	{
		_ticker.SetTickerPreferences(_prefs);
		_ticker.ClientSize = new Size(300, 34);
	}

	public void Dispose()
	{
		_ticker.Dispose();
	}

	/// <summary>
	/// Numbers the item by the current count of the feed's table and adds it under that number, so
	/// the feed's items sort in the order they were made.
	/// </summary>
	CRSSDataItem Item(rssFeed feed, string title, string description)
	{
		CRSSDataItem item = new CRSSDataItem(feed, title, "http://127.0.0.1/" + title, description, DateTime.Now, null,
			_prefs, feed._itemsTable.Count);
		feed._itemsTable.Add(item.ItemNumberInFeed, item);
		return item;
	}

	Bitmap Draw(params rssFeed[] feeds)
	{
		// FeedList is keyed by title, so two feeds sharing a title would throw on Add.
		SortedList list = new SortedList();
		foreach (rssFeed feed in feeds)
			list.Add(feed.title, feed);
		_ticker.FeedList = list;
		return (Bitmap)Ui.Call(_ticker, "CreateBitmapFromSortedList");
	}

	static Bitmap Filled(Color color, int size)
	{
		Bitmap bitmap = new Bitmap(size, size);
		using (Graphics g = Graphics.FromImage(bitmap))
			g.Clear(color);
		return bitmap;
	}

	[Fact]
	public void ItemText_TitleThenDescriptionWithoutMarkup_CutToTheLength_OnTwoLinesOrOne()
	{
		// The tags are stripped, the entity is decoded and the line break becomes a space.
		// Two-line mode joins title and description with a newline, single-line mode with a dash.
		// A length of 6 keeps "Fish &", which is exactly six characters.
		CRSSDataItem item = Item(_feed, "Title", "<p>Fish &amp; <b>chips</b>\n today</p>");

		Assert.Equal("Title\nFish & chips today", item.String);
		_prefs.useSingleLine = true;
		Assert.Equal("Title - Fish & chips today", item.String);
		_prefs.descriptionLength = 6;
		Assert.Equal("Title - Fish &", item.String);
		_prefs.excludeDescription = true;
		Assert.Equal("Title", item.String);
	}

	[Fact]
	public void TextStrip_EmptyText_DrawsTheBackgroundOnly()
	{
		// Pixel (5, 17) is at mid-height of the 34-pixel strip, and white is the default
		// background from preferences.
		Bitmap strip = (Bitmap)Ui.Call(_ticker, "CreateBitmap", "");

		Assert.Equal(Color.White.ToArgb(), strip.GetPixel(5, 17).ToArgb());
	}

	[Fact]
	public void Strip_TitleImageAndItemsOfEnabledFeeds_InTheColours_RepeatedWithoutASeam()
	{
		// Only the blue byte is set, so the background is pure blue while the text stays the
		// default black.
		_prefs.background_color = new color { b = 255 };
		CRSSDataItem one = Item(_feed, "One", null), two = Item(_feed, "Two", null);
		_feed._image = Filled(Color.Lime, 10);
		rssFeed off = new rssFeed { title = "Off", enabled = false };
		Item(off, "Hidden", null);

		Bitmap strip = Draw(_feed, off);

		// The disabled feed's item is neither counted nor drawn, so only One and Two appear, left
		// to right.
		Assert.Equal(2, _ticker._iDisplayedItemCount);
		Assert.True(two._leftExtent > one._rightExtent);
		Assert.Equal(Color.Blue.ToArgb(), strip.GetPixel(0, 33).ToArgb());
		// Walks the pixels in rows 0 to 16 left of the first item, column by column: i / 17 gives
		// x and i % 17 gives y, so i = 20 reads (1, 3).
		Color[] beforeOne = Enumerable.Range(0, one._leftExtent * 17).Select(i => strip.GetPixel(i / 17, i % 17)).ToArray();
		Assert.Contains(Color.Lime.ToArgb(), beforeOne.Select(c => c.ToArgb()));	//the image, after the feed title
		Assert.Contains(beforeOne, c => c.G < 128 && c.B < 128);	//black text
		// The bitmap is one ticker width plus the 300-pixel view. Its first 300 columns must
		// repeat after that width so scrolling wraps without a jump; every third column of row 8
		// is compared.
		int width = _ticker.m_nTickerWidth;
		Assert.Equal(300 + width, strip.Width);
		for (int x = 0; x < 300; x += 3)
			Assert.Equal(strip.GetPixel(x, 8), strip.GetPixel(x + width, 8));

		// With the title excluded the feed image starts the strip. The yellow background image is
		// expected behind the space past the first item.
		_prefs.excludeTitle = true;
		_prefs.use_background_image = true;
		_prefs.background_image = Path.GetTempFileName();
		Filled(Color.Yellow, 4).Save(_prefs.background_image);
		strip = Draw(_feed, off);
		Assert.Equal(Color.Lime.ToArgb(), strip.GetPixel(5, 17).ToArgb());	//no title before the image
		Assert.Equal(Color.Yellow.ToArgb(), strip.GetPixel(one._rightExtent + 5, 17).ToArgb());
		File.Delete(_prefs.background_image);
	}
}

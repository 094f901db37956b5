/*  DESCRIPTION: Ticker window that scrolls a bitmap of ticker text.
				This has preferences for scrollrate, smoothness, and the list of feeds to display.
*****************************************************************/

using System;
using System.Drawing;		//Graphics
using System.Drawing.Drawing2D;	//SmoothingMode
using System.Drawing.Imaging;	//Rendering of tick items and background
using System.Drawing.Text;		//
using System.Collections;		//SortedList
using System.Windows.Forms;
using System.Timers;			//For Timer
using System.Globalization;		//CultureInfo
using RSSNewsTicker;

/// <summary>
/// Summary description for CTickerControl.
/// </summary>
public partial class CTickerControl : CAppBar
{
	private int m_nScrollSmoothness;
	private int m_nScrollInterval;
	private String m_strTickerText;
	private Bitmap m_bmpTicker;
	private System.Timers.Timer m_tmTicker;
	public preferences _preferences;	//has font, scrolling speed, scrollsmoothness etc.
	public int _iDisplayedItemCount = 0;	//Return value from StartTicker() functions 
	private Font _pFont;
	private int _fontSize;
	public System.Collections.SortedList _pFeedsList;	// of ITickerData
	private Boolean _usingItemList = false;
	private int _nAbsOffset = 0;	//offset to display width between ticker item and source
	public int m_nTickerWidth;		//ie: (width of one source's items in pixels) + fMarginWidth
	public int m_nOffset = 0;
	private Boolean _paintPending;
	private Rectangle _rect;
	private Graphics _graph;
	private Rectangle _destRect;

	//Need to record this offset
	private int _iCurrentOffset;

	//pixels left after each title, image and item in the strip
	private const int ItemMargin = 20;

	public CTickerControl()
	{
		m_tmTicker = new System.Timers.Timer();
		m_tmTicker.Elapsed += new ElapsedEventHandler(this.OnTimer);
	}

	protected override void OnPaint(PaintEventArgs pe)
	{
		if (m_bmpTicker == null)
		{
			if (StartUsingItemList)
				m_bmpTicker = CreateBitmapFromSortedList();
			else if (m_strTickerText != null)
				m_bmpTicker = CreateBitmap(m_strTickerText);
		}
		if (m_bmpTicker != null)
			pe.Graphics.DrawImage(m_bmpTicker, base.ClientRectangle, _destRect, GraphicsUnit.Pixel);
		_paintPending = false;
	}

	/// <summary>
	/// Left empty on purpose so the background is not erased before each paint, which keeps the
	/// scrolling from flickering.
	/// </summary>
	protected override void OnPaintBackground(PaintEventArgs pe)
	{
	} 
	

	protected override void OnResize(EventArgs e) 
	{
		base.OnResize (e);

		if (StartUsingItemList == true)
		{
			m_bmpTicker = CreateBitmapFromSortedList();
			this._destRect.Width = base.ClientRectangle.Width;
			this._destRect.Height = base.ClientRectangle.Height;
		}
	}

	public int StartTicker (preferences pPrefs, bool bRefresh)
	{
		if (bRefresh)
		{
			m_bmpTicker = null;
			this._nAbsOffset = 0;
			this.m_nOffset = 0;
			this._pFont = new Font (pPrefs.font_name, pPrefs.font_size, (FontStyle)pPrefs.font_style);
			// Line height rounded up, doubled when title and description get separate lines, plus
			// 2 pixels. A 15 px font with two lines gives 15*2+2 = 32.
			this._fontSize = (int) System.Math.Ceiling ((double)this._pFont.Height) * 
				(pPrefs.useSingleLine ? 1 : 2) + 2;
				
			//Here, OnResize fires with the new client size...

			this._idealSize = new Size (base.ClientRectangle.Width, _fontSize);
			base.ClientSize = new Size (base.ClientRectangle.Width, _fontSize);
			// The ideal size must be set before SizeAppBar so the shell reserves the new height.
			SizeAppBar ();
			
			_destRect = new Rectangle (0, 0, base.ClientRectangle.Width, this.ClientRectangle.Height);
		}

		base.Opacity = pPrefs.opacity;
		//#pixels per smooth scroll
		m_nScrollSmoothness = pPrefs.scrollsmoothness;
		//time in ms between smooth scrolls
		TimerInterval = pPrefs.scrollspeed;
		m_tmTicker.Start();

		return this._iDisplayedItemCount;
	}

	public void StopTicker()
	{
		m_tmTicker.Stop();
	}

	public void OnTimer (object myObject, ElapsedEventArgs myEventArgs)
	{
		{	
			//See if our painting task has finished
			if (_paintPending == false)
			{
				// Runs on a timer thread; the flag makes ticks that arrive during a paint slow the
				// timer down instead of stacking up paints.
				_paintPending = true;
										
				//Just bump the ticker positions by smoothness amount and Invalidate()+Update()
				if (System.Math.Abs (m_nOffset) >= this.m_nTickerWidth)
					m_nOffset = 0;

				m_nOffset -= this.m_nScrollSmoothness;
				_nAbsOffset = m_nOffset;
				_destRect.X = System.Math.Abs (_nAbsOffset);
				Invalidate();
				Update();

				//deceleration back toward the configured interval
				int i = (int)m_tmTicker.Interval;
				// Adaptive interval: each finished paint takes 1 ms off, down to the configured
				// interval, and each busy tick adds 1 ms, up to the configured interval plus 20.
				// For 50 ms the range is 50..70.
				if (i > this.m_nScrollInterval)
					m_tmTicker.Interval = (i - 1);	//deceleration: 1ms per cycle
			}
			else
			{
				//still painting, so lengthen the timer interval
				int i = (int)m_tmTicker.Interval;
				if (i < (this.m_nScrollInterval + 20))
					m_tmTicker.Interval = (i + 1);	//accelleration: 1ms per cycle
			}
		}

	}

	/* This draws the ticker text repeatedly into a bitmap wide enough for the client
	area plus one copy of the text.
	*/
	protected Bitmap CreateBitmap (String pTextinTicker)
	{
		IntPtr hWnd = this.Handle;
		
		Graphics g = Graphics.FromHwnd(hWnd);

		Font stringFont1 = new Font(_preferences.font_name, _preferences.font_size);
		
		SolidBrush bgBrush = new SolidBrush(System.Drawing.Color.FromArgb (_preferences.background_color.r, 
			_preferences.background_color.g, _preferences.background_color.b));

		SolidBrush strBrush = new SolidBrush(System.Drawing.Color.FromArgb (_preferences.text_color.r, 
			_preferences.text_color.g, _preferences.text_color.b));

		SizeF stringSize = g.MeasureString (pTextinTicker, stringFont1);
		m_nTickerWidth = System.Math.Max((int)stringSize.Width, 1);	//Width of the ticker text, 1 for none

		Rectangle s = base.ClientRectangle;
		//Number of repeated sources we need to include in tickerbitmap
		int twoTickers = s.Width + m_nTickerWidth;
		// Enough copies to cover the client width plus one text width. For client 800 and text
		// 300: 1100/300+1 = 4 copies.
		int iNumCopiesOfTicker = twoTickers / m_nTickerWidth + 1;

		Bitmap bm = new Bitmap(twoTickers, s.Height, g);
		Graphics g2 = Graphics.FromImage(bm);
		
		g2.FillRectangle (bgBrush, 0, 0, twoTickers, s.Height);

		int iPass=0;
		while (iPass < iNumCopiesOfTicker)
		{
			// Every copy starts 20 px to the right of its slot.
			g2.DrawString (pTextinTicker, stringFont1, strBrush, new PointF (m_nTickerWidth * iPass + 20, 0)); 
			iPass++;
		}
		
		g2.Dispose();
		g.Dispose();
		stringFont1.Dispose();
		bgBrush.Dispose();
		strBrush.Dispose();
		return bm;
	}

	/* Draws the enabled feeds of _pFeedsList (title, channel image, then each item's String) into one
	strip, repeated like CreateBitmap's text so that scrolling wraps round without a seam. Each item's
	place in the first copy is recorded for hit-testing.
	*/
	protected Bitmap CreateBitmapFromSortedList()
	{
		Graphics g = Graphics.FromHwnd(this.Handle);
		Font font = new Font(_preferences.font_name, _preferences.font_size, (FontStyle)_preferences.font_style);
		SolidBrush bgBrush = new SolidBrush(System.Drawing.Color.FromArgb(_preferences.background_color.r,
			_preferences.background_color.g, _preferences.background_color.b));
		SolidBrush strBrush = new SolidBrush(System.Drawing.Color.FromArgb(_preferences.text_color.r,
			_preferences.text_color.g, _preferences.text_color.b));
		Rectangle s = base.ClientRectangle;

		//Lay out one copy: feed titles and items as text, channel images as BmpTickerItems
		ArrayList texts = new ArrayList();		//of DictionaryEntry: x position, text
		ArrayList images = new ArrayList();		//of BmpTickerItem
		int x = 0;
		_iDisplayedItemCount = 0;
		if (_pFeedsList != null)
		{
			foreach (rssFeed feed in new ArrayList(_pFeedsList.Values))
			{
				if (!feed.enabled)
					continue;
				if (!_preferences.excludeTitle)
				{
					texts.Add(new DictionaryEntry(x, feed.title));
					x += (int)g.MeasureString(feed.title, font).Width + ItemMargin;
				}
				lock (feed)	//a refresh disposes the image it replaces
				if (feed._image != null)
				{
					BmpTickerItem bmpItem = new BmpTickerItem();
					bmpItem.iItemIndex = _iDisplayedItemCount;
					bmpItem.pbmp = new Bitmap(feed._image, System.Math.Max(1, feed._image.Width * s.Height / feed._image.Height), s.Height);
					bmpItem.iStartPos = x;
					bmpItem.iEndPos = x + bmpItem.pbmp.Width;
					images.Add(bmpItem);
					x = bmpItem.iEndPos + ItemMargin;
				}
				foreach (CRSSDataItem item in new ArrayList(feed._itemsTable.Values))
				{
					String text = item.String;
					item._location = new Point(x, 0);
					item._leftExtent = x;
					item._rightExtent = x + (int)g.MeasureString(text, font).Width;
					texts.Add(new DictionaryEntry(x, text));
					x = item._rightExtent + ItemMargin;
					_iDisplayedItemCount++;
				}
			}
		}
		m_nTickerWidth = System.Math.Max(x, 1);

		//Enough copies to cover the client width plus one strip width, as in CreateBitmap
		int twoTickers = s.Width + m_nTickerWidth;
		Bitmap bm = new Bitmap(twoTickers, System.Math.Max(s.Height, 1), g);
		Graphics g2 = Graphics.FromImage(bm);
		g2.FillRectangle(bgBrush, 0, 0, twoTickers, s.Height);
		Image background = null;
		if (_preferences.use_background_image && System.IO.File.Exists(_preferences.background_image))
			background = Image.FromFile(_preferences.background_image);

		for (int iCopy = 0; iCopy * m_nTickerWidth < twoTickers; iCopy++)
		{
			int left = iCopy * m_nTickerWidth;
			if (background != null)
				g2.DrawImage(background, left, 0, m_nTickerWidth, s.Height);
			foreach (DictionaryEntry text in texts)
				g2.DrawString((String)text.Value, font, strBrush, new PointF(left + (int)text.Key, 0));
			foreach (BmpTickerItem bmpItem in images)
				g2.DrawImage(bmpItem.pbmp, left + bmpItem.iStartPos, 0);
		}
		if (background != null)
			background.Dispose();
		foreach (BmpTickerItem bmpItem in images)
			bmpItem.pbmp.Dispose();
		g2.Dispose();
		g.Dispose();
		font.Dispose();
		bgBrush.Dispose();
		strBrush.Dispose();
		return bm;
	}

	//--------------------------------------------
	public int TimerInterval
	{
		get { return (int)m_tmTicker.Interval; }
		set 
		{ 
			//Initial Value for Accelleration/deccelleration scroll rate interval
			this.m_nScrollInterval = value; 
			// Sets the base interval that the adaptive timing moves toward, and resets the current
			// interval to that value.
			m_tmTicker.Interval = value; 
		}
	}

	public bool StartUsingItemList
	{
		get { return _usingItemList; }
		set 
		{
			if (value == true)
			{
				m_bmpTicker = null;
			}

			//Stop any dynamic item generation and iterate used assigned lists of ITickerData items
			_usingItemList = value; 
		}
	}
	public int  ScrollSmoothness
	{
		//pixels moved per scroll tick
		get { return m_nScrollSmoothness; }
		set { m_nScrollSmoothness = value; }
	}

	public String TickerText
	{
		get
		{
			return m_strTickerText;
		}
		set
		{
			m_strTickerText = value;

			// Rebuilt only when a bitmap already exists; otherwise it is created later.
			if (m_bmpTicker != null)
				m_bmpTicker = CreateBitmap (m_strTickerText);
		}
	}

	public SortedList FeedList
	{
		//We'll need to maintain this in sync with the list of items...
		set 
		{
			_pFeedsList = value;
			//recompute ticker bitmap
			m_bmpTicker = null;
		}
		get {return _pFeedsList; }
	}
	
	public int GetScrollOffset ()
	{
		return this._nAbsOffset;
	}
	public void SetTickerPreferences(preferences pPrefs)
	{
		this._preferences = pPrefs;
	}
}

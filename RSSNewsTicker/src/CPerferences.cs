/*
 * Holds ticker settings as plain properties over private fields, with defaults set in the
 * constructor: zero scroll speed and smoothness, a description length of 100 and opacity 0.6. The
 * setters store any value as given, without range checks.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;

/// <summary>
/// Summary description for CPerferences.
/// </summary>
[Serializable()]
public class CPerferences
{
	public CPerferences()
	{
		_nScrollSpeed = 0;
		_nScrollSmoothness = 0;	//#pixels per scroll tick
		_descriptionLength = 100; //max description length to display
		_opacity = 0.6f;
	}

	public int ScrollSmoothness
	{
		get { return _nScrollSmoothness; }
		set { _nScrollSmoothness = value; }
	}
	public int ScrollSpeed
	{
		get { return _nScrollSpeed; }
		set { _nScrollSpeed = value; }
	}

	public int DescriptionLength
	{
		get { return _descriptionLength; }
		set {  _descriptionLength = value; }
	}

	/// <summary>
	/// Reads and writes _dockStyle, so AppBarPosition and the dock style are one stored value.
	/// </summary>
	public int AppBarPosition
	{
		get { return _dockStyle; }
		set { _dockStyle = value; }
	}

	public System.Drawing.Font Font
	{
		get {return _pFont; }
		set { _pFont = value; }
	}

	public int RSSDownloadInterval
	{
		get { return _rssdownloadInterval; }
		set {_rssdownloadInterval = value; }
	}
	/// <summary>
	/// Stored as a float with no clamping, so values outside 0..1 are kept as given.
	/// </summary>
	public float FormOpacity
	{
		get { return _opacity; }
		set { _opacity = value; }
	}

	public string FileName
	{
		get { return _pFileName; }
		set { _pFileName = value; }
	}

	private int _nScrollSpeed;
	private int _nScrollSmoothness;
	private int _descriptionLength;
	private int _dockStyle;	//top,bottom,left,right, free
	private System.Drawing.Font _pFont;
	private int _rssdownloadInterval;
	private float _opacity;
	private string _pFileName;
	
}

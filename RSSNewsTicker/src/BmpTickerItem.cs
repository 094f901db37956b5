/*  DESCRIPTION: Object which represents a bitmap item within the ticker.
*****************************************************************/
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Summary description for BmpTickerItem.
/// </summary>
public class BmpTickerItem
{

	/// <summary>
	/// iStartPos and iEndPos are pixel offsets measured along the ticker text, telling where the
	/// bitmap begins and ends in the strip.
	/// </summary>
	public int	iItemIndex;	//display index: maps only to the text item for now.
	public int	iStartPos;	//width in pels from text start
	public int	iEndPos;  //width in pels from text end
	public Bitmap pbmp;
}

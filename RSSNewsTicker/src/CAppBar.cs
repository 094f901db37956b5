/*  DESCRIPTION: Uses APPBAR messages that shell knows about.
*****************************************************************/

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

/// <summary>
/// The shell's APPBARDATA: what SHAppBarMessage reads and, for a position query, writes back.
/// </summary>
public struct _AppBarData
{
	public uint cbSize;
	public IntPtr hWnd;
	public uint uCallbackMessage;
	public uint uEdge;
	public int left, top, right, bottom;	//rc
	public IntPtr lParam;
}

public partial class CAppBar:Form
{
	private const uint ABM_NEW = 0;
	private const uint ABM_REMOVE = 1;
	private const uint ABM_QUERYPOS = 2;
	private const uint ABM_SETPOS = 3;
	private const uint ABM_ACTIVATE = 6;
	private const uint ABM_WINDOWPOSCHANGED = 9;
	private const int ABE_LEFT = 0;
	private const int ABE_TOP = 1;
	private const int ABE_RIGHT = 2;
	private const int ABE_BOTTOM = 3;
	private const int ABN_POSCHANGED = 1;
	private const int ABN_FULLSCREENAPP = 2;
	private const int ABN_WINDOWARRANGE = 3;
	private const int WM_SIZE = 0x0005;
	private const int WM_ACTIVATE = 0x0006;
	private const int WM_WINDOWPOSCHANGED = 0x0047;
	private const int WS_CAPTION = 0x00C00000;
	private const int WS_BORDER = 0x00800000;
	private const int WS_THICKFRAME = 0x00040000;

	//Ideal new screen dimensions
	public Size _idealSize;
	/// <summary>
	/// Points at unmanaged appbar data, so any code that touches it must be in an unsafe context.
	/// </summary>
	private unsafe _AppBarData *_abd = null;
	private bool _isAppBarRegistered = false;

	int _appBarCallback;		// message sent be shell to us
	protected int _appBarDock;

	public void InitializeComponent()
	{
		//Default appbar size
		_idealSize = new Size(168, 28);

		//Set intial client size
		this.ClientSize = new Size(168,28);

		//Set a name for debugging
		this.Name = "AppBar";

		//Set a window title for debugging
		this.Text = "AppBar";
			
		//Resize to ideal height and width
		this.Size = _idealSize;
		
		this.ShowInTaskbar = false;

		//Borderless here too: Mono keeps a bordered form at least the minimum window size high,
		//whatever CreateParams strips
		this.FormBorderStyle = FormBorderStyle.None;
	}

//Functions processes AppBar notofication messages, this a case statement
//based on message passed in.
	private void OnAppbarNotification(ref Message pMsg)
	{
		// WParam carries the notification code; for the full-screen and arrange codes LParam holds
		// a nonzero flag when the event begins and zero when it ends.
		switch ( pMsg.WParam.ToInt32() )
		{
			case ABN_POSCHANGED:
				SizeAppBar();
				break;
			// A full-screen window is opening, so drop out of topmost and go behind it; TopMost
			// comes back when the flag comes back as zero.
			case ABN_FULLSCREENAPP:
				if ( pMsg.LParam.ToInt32() != 0 )
				{ 
					TopMost = false;
					
					SendToBack();
				}
				else  // the full-screen window has closed
					TopMost = true;
				break;
			// Hidden while the shell arranges windows and shown again when LParam comes back as
			// zero.
			case ABN_WINDOWARRANGE:
				if ( pMsg.LParam.ToInt32() != 0 )  // about to be arranged
						Visible = false;
				else  // arrangment over
					Visible = true;
				break;
		}
	}
	
	//Process notifications from shell to APPBAR.
	//WM_APPBARCALLBACK contains a notification state value.
	protected override void WndProc(ref Message m)
	{
		if ( m.Msg == WM_ACTIVATE )
			AppBarActivate();
		
		if ( m.Msg == WM_WINDOWPOSCHANGED )
			AppBarPosChanged();

		// _appBarCallback is compared at runtime, not as a constant, because the shell callback
		// message id is only known once it is registered.
		if ( m.Msg == _appBarCallback ) 
			OnAppbarNotification(ref m);

		// resize the appbar when the window is sized
		if (m.Msg == WM_SIZE)
			SizeAppBar();

		//Pass to the framework amd let it call the correct |WndProc| for us
		base.WndProc(ref m);
	}

	/// <summary>
	/// Stripping the caption, border and thick frame leaves a bare strip, so the client area equals
	/// the docked bar area.
	/// </summary>
	protected override CreateParams CreateParams
	{	
		// strip the caption, border and sizing frame from the AppBar window
		get {
			CreateParams cpar = base.CreateParams;
			
			cpar.Style &= ~WS_CAPTION;
			cpar.Style &= ~WS_BORDER;
			cpar.Style &= ~WS_THICKFRAME;
		
			return cpar;
		}	
	}
	protected virtual void OnSizeChanged(Object pObj, EventArgs e)
	{ 
		SizeAppBar();
	}

	//Register with the shell as an appbar on the given edge (ABE_LEFT..ABE_BOTTOM) and dock there.
	public unsafe void RegisterAppBar(int edge)
	{
		_abd = (_AppBarData*)Marshal.AllocHGlobal(sizeof(_AppBarData));
		*_abd = new _AppBarData();
		_abd->cbSize = (uint)sizeof(_AppBarData);
		_abd->hWnd = this.Handle;

		IntPtr name = Marshal.StringToHGlobalAnsi("AppBarMessage");
		_appBarCallback = (int)Module.RegisterWindowMessageA((sbyte*)name);
		Marshal.FreeHGlobal(name);
		_abd->uCallbackMessage = (uint)_appBarCallback;

		_isAppBarRegistered = Module.SHAppBarMessage(ABM_NEW, _abd) != 0;
		_appBarDock = edge;
		SizeAppBar();
	}

	public unsafe void UnregisterAppBar()
	{
		if (!_isAppBarRegistered)
			return;
		Module.SHAppBarMessage(ABM_REMOVE, _abd);
		_isAppBarRegistered = false;
		Marshal.FreeHGlobal((IntPtr)_abd);
		_abd = null;
	}

	//Propose the screen's strip on the docked edge at the ideal size and move to what the shell grants.
	public unsafe void SizeAppBar()
	{
		if (!_isAppBarRegistered)
			return;
		Rectangle screen = Screen.PrimaryScreen.Bounds;
		_abd->uEdge = (uint)_appBarDock;
		_abd->left = screen.Left;
		_abd->top = screen.Top;
		_abd->right = screen.Right;
		_abd->bottom = screen.Bottom;
		FitToEdge();
		Module.SHAppBarMessage(ABM_QUERYPOS, _abd);
		//the shell may move the proposed edge away from other bars: keep the ideal thickness
		FitToEdge();
		Module.SHAppBarMessage(ABM_SETPOS, _abd);
		this.Bounds = Rectangle.FromLTRB(_abd->left, _abd->top, _abd->right, _abd->bottom);
	}

	private unsafe void FitToEdge()
	{
		switch (_appBarDock)
		{
			case ABE_LEFT:
				_abd->right = _abd->left + _idealSize.Width;
				break;
			case ABE_RIGHT:
				_abd->left = _abd->right - _idealSize.Width;
				break;
			case ABE_BOTTOM:
				_abd->top = _abd->bottom - _idealSize.Height;
				break;
			default:
				_abd->bottom = _abd->top + _idealSize.Height;
				break;
		}
	}

	public unsafe void AppBarActivate()
	{
		if (_isAppBarRegistered)
			Module.SHAppBarMessage(ABM_ACTIVATE, _abd);
	}

	public unsafe void AppBarPosChanged()
	{
		if (_isAppBarRegistered)
			Module.SHAppBarMessage(ABM_WINDOWPOSCHANGED, _abd);
	}
}

/*  DESCRIPTION: Uses APPBAR messages that shell knows about.
*****************************************************************/

using System;
using System.Drawing;
using System.Windows.Forms;

public partial class CAppBar:Form
{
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
			// A full-screen window is opening, so drop out of topmost and go behind it; nothing
			// here restores TopMost when the flag comes back as zero.
			case ABN_FULLSCREENAPP:
				if ( pMsg.LParam.ToInt32() != 0 )
				{ 
					TopMost = false;
					
					SendToBack();
				}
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
}

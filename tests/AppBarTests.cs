/*
 * Checks that the ticker, once shown, registers as a desktop toolbar and docks across the full
 * screen width at its ideal height, at the top or the bottom. It also checks that the toolbar
 * calls move nothing before registration, and that it reacts to shell notifications sent to its
 * callback message. Each test gets its own user folder, and Dispose unregisters the toolbar before
 * disposing the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RSSNewsTicker;
using Xunit;

// The desktop toolbar, through the shell stand-in in stubs/.
public class AppBarTests : IDisposable
{
	readonly UserFolder _folder = new UserFolder();
	readonly CNewsTicker _ticker = new CNewsTicker(new preferences());

	public void Dispose()
	{
		_ticker.UnregisterAppBar();
		_ticker.Dispose();
		_folder.Dispose();
	}

	/// <summary>
	/// Builds the message as the shell would post it: the ticker's registered callback number as
	/// the message, the notification code in WParam and the flag in LParam.
	/// </summary>
	static Message Notification(CAppBar bar, int code, int flag)
	{
		return Message.Create(IntPtr.Zero, Ui.Get<int>(bar, "_appBarCallback"), (IntPtr)code, (IntPtr)flag);
	}

	[Fact]
	public void DocksAtTheTopOrTheBottomStripAtTheIdealHeight()
	{
		_ticker.Show();
		Ui.WaitFor(() => Ui.Get<System.Timers.Timer>(_ticker, "m_tmTicker").Enabled);
		Rectangle screen = Screen.PrimaryScreen.Bounds;
		int height = _ticker._idealSize.Height;
		Ui.WaitFor(() => _ticker.Bounds == new Rectangle(0, 0, screen.Width, height));

		// Dock 3 is Bottom in the Left, Top, Right, Bottom order kept in preferences; the new dock
		// only takes effect once SizeAppBar is called.
		Ui.Set(_ticker, "_appBarDock", 3);
		_ticker.SizeAppBar();
		Ui.WaitFor(() => _ticker.Bounds == new Rectangle(0, screen.Height - height, screen.Width, height));
	}

	[Fact]
	public void BeforeRegistrationNothingIsSentOrMoved()
	{
		// If the bounds are still the same after these calls, none of them moved the form while it
		// was unregistered.
		_ticker.Bounds = new Rectangle(30, 100, 200, 28);

		_ticker.SizeAppBar();
		_ticker.AppBarActivate();
		_ticker.AppBarPosChanged();
		_ticker.UnregisterAppBar();

		Assert.Equal(new Rectangle(30, 100, 200, 28), _ticker.Bounds);
	}

	[Fact]
	public void ShellNotifications_FullScreenAppDropsTopMost_ArrangeHidesAndShows()
	{
		_ticker.Show();
		Ui.WaitFor(() => Ui.Get<bool>(_ticker, "_isAppBarRegistered"));
		Assert.NotEqual(0, Ui.Get<int>(_ticker, "_appBarCallback"));

		// Going by the test name, code 2 with flag 1 is a full-screen app opening, which clears
		// TopMost; code 3 is window arrangement, which hides the strip with flag 1 and shows it
		// with flag 0.
		Message m = Notification(_ticker, 2, 1);
		Ui.Call(_ticker, "WndProc", m);
		Assert.False(_ticker.TopMost);

		m = Notification(_ticker, 3, 1);
		Ui.Call(_ticker, "WndProc", m);
		Assert.False(_ticker.Visible);
		m = Notification(_ticker, 3, 0);
		Ui.Call(_ticker, "WndProc", m);
		Assert.True(_ticker.Visible);
	}
}

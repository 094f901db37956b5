using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Reflection into the program's private members, and driving its modal dialogs from a UI timer.
static class Ui
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	static FieldInfo Field(object o, string name)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, All);
			if (f != null)
				return f;
		}
		throw new MissingFieldException(name);
	}

	public static T Get<T>(object o, string name)
	{
		return (T)Field(o, name).GetValue(o);
	}

	public static void Set(object o, string name, object value)
	{
		Field(o, name).SetValue(o, value);
	}

	public static object Call(object o, string name, params object[] args)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length
				&& x.DeclaringType == t);
			if (m != null)
				return m.Invoke(o, args);
		}
		throw new MissingMethodException(name);
	}

	// Pumps the message queue until the condition holds.
	public static void WaitFor(Func<bool> condition, int seconds = 20)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition())
		{
			Assert.True(DateTime.Now < end, "timed out");
			Application.DoEvents();
			Thread.Sleep(20);
		}
	}

	// Runs the action on the next shown form whose type name is typeName (a message box is
	// "MessageBoxForm"), from a timer of this thread's message loop; disposing the timer stops waiting.
	public static IDisposable OnDialog(string typeName, Action<Form> action)
	{
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
			if (form == null)
				return;
			timer.Dispose();
			action(form);
		};
		timer.Start();
		return timer;
	}

	public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
	{
		foreach (Control c in parent.Controls)
		{
			T found = (c as T != null && match((T)c)) ? (T)c : Find(c, match);
			if (found != null)
				return found;
		}
		return null;
	}

	public static void Click(Form form, string text)
	{
		Find<Button>(form, b => b.Text.Replace("&", "") == text).PerformClick();
	}

	// The text a message box shows.
	public static string BoxText(Form box)
	{
		return Get<string>(box, "msgbox_text");
	}

	// Answers the next message box with the button of that text and gives back what it said.
	public static Func<string> AnswerBox(string button)
	{
		string said = null;
		OnDialog("MessageBoxForm", box => { said = BoxText(box); Click(box, button); });
		return () => said;
	}

	// Puts the path into the next file dialog and confirms it.
	public static void ChooseFile(string path)
	{
		OnDialog("DialogForm", dialog =>
		{
			Find<ComboBox>(dialog, c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
			Find<Button>(dialog, b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
		});
	}
}

// A web server on 127.0.0.1 that serves the files it is given by name (the last part of the
// path) and records each request line, so it can also stand as a proxy.
class FeedServer : IDisposable
{
	readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
	public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
	public readonly List<string> Requests = new List<string>();

	public FeedServer()
	{
		_listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

	public string Url(string name) { return "http://127.0.0.1:" + Port + "/" + name; }

	public void Put(string name, string text) { lock (Files) Files[name] = Encoding.UTF8.GetBytes(text); }

	// Serves a 3 x 2 PNG under the name, as a feed's channel image.
	public void PutImage(string name)
	{
		MemoryStream png = new MemoryStream();
		new System.Drawing.Bitmap(3, 2).Save(png, System.Drawing.Imaging.ImageFormat.Png);
		lock (Files) Files[name] = png.ToArray();
	}

	public int Count(string name) { lock (Requests) return Requests.Count(r => r.Contains("/" + name + " ")); }

	void Serve()
	{
		try
		{
			while (true)
			{
				using (TcpClient client = _listener.AcceptTcpClient())
				{
					NetworkStream stream = client.GetStream();
					StreamReader reader = new StreamReader(stream);
					string request = reader.ReadLine();
					while (!string.IsNullOrEmpty(reader.ReadLine())) { }
					lock (Requests) Requests.Add(request);
					string name = request.Split(' ')[1].Split('/').Last();
					byte[] body;
					lock (Files) Files.TryGetValue(name, out body);
					string head = body != null ? "HTTP/1.0 200 OK" : "HTTP/1.0 404 Not Found";
					body = body ?? new byte[0];
					byte[] header = Encoding.ASCII.GetBytes(head + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(header, 0, header.Length);
					stream.Write(body, 0, body.Length);
				}
			}
		}
		catch (Exception) { }	//stopped
	}

	public void Dispose() { _listener.Stop(); }

	public static string Rss(string title, params string[] itemTitles)
	{
		return "<rss version='2.0'><channel><title>" + title + "</title>" + string.Concat(itemTitles.Select(t =>
			"<item><title>" + t + "</title><link>http://127.0.0.1/" + t + "</link><description>About " + t + "</description></item>"))
			+ "</channel></rss>";
	}
}

// A ticker started the way the program starts it, with a user folder and a feed server of its own.
public abstract class StartedTicker : IDisposable
{
	internal readonly UserFolder _folder = new UserFolder();
	internal readonly FeedServer _server = new FeedServer();
	internal CNewsTicker _ticker;

	public void Dispose()
	{
		if (_ticker != null)
		{
			_ticker.StopTicker();
			_ticker.UnregisterAppBar();
			_ticker.Dispose();
		}
		_server.Dispose();
		_folder.Dispose();
	}

	// Serves a feed of one item for each title, lists them all and starts the ticker.
	internal CNewsTicker Start(params string[] titles)
	{
		foreach (string title in titles)
			_server.Put(title + ".xml", FeedServer.Rss(title, title + "1"));
		_folder.Feeds(titles.SelectMany(t => new[] { t, _server.Url(t + ".xml") }).ToArray());
		return Start(CNewsTicker.LoadPreferences(), titles.Length);
	}

	internal CNewsTicker Start(RSSNewsTicker.preferences prefs, int items)
	{
		_ticker = new CNewsTicker(prefs);
		_ticker.Show();
		Ui.WaitFor(() => _ticker.FeedList != null && _ticker._iDisplayedItemCount == items);
		return _ticker;
	}

	internal string[] Shown()
	{
		return _ticker.FeedList.Values.Cast<RSSNewsTicker.rssFeed>().SelectMany(f => f._itemsTable.Values.Cast<CRSSDataItem>())
			.Select(i => i._title).ToArray();
	}
}

// A user folder of its own for each test: the program keeps prefs.xml and rssnewsticker.xml there.
class UserFolder : IDisposable
{
	public readonly string Root = Path.Combine(Path.GetTempPath(), "ticker-" + Guid.NewGuid().ToString("N"));

	public UserFolder()
	{
		Directory.CreateDirectory(Root);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Root);
	}

	public string File(string name)
	{
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RSSNewsTicker\\") + name;
	}

	public void Feeds(params string[] titleAndUrl)
	{
		StringBuilder sb = new StringBuilder("<feeds>");
		for (int i = 0; i < titleAndUrl.Length; i += 2)
			sb.AppendFormat("<feed><title>{0}</title><link>{1}</link><enabled>true</enabled></feed>", titleAndUrl[i], titleAndUrl[i + 1]);
		Directory.CreateDirectory(File(""));
		System.IO.File.WriteAllText(File("rssnewsticker.xml"), sb.Append("</feeds>").ToString());
	}

	public void Dispose()
	{
		try { Directory.Delete(Root, true); } catch (IOException) { }
	}
}

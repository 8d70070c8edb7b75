// The host program: starts the app on the Android stand-in and reads one command a line from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
	static class Program
	{
		const string Commands = "commands: show | tap ID | type ID TEXT | pick ID POSITION | menu ITEM-ID"
			+ " | button positive|negative|ID | touch ID X Y | drag ID X1 Y1 X2 Y2 | pinch ID X Y SCALE"
			+ " | fix LAT LON SPEED COURSE | log | back | wait MS | quit   (ID: an id name, or Class[:N] for a view with no id)";

		static int errorsShown;
		/// <summary>What the app logged since the last "log".</summary>
		static readonly StringWriter log = new StringWriter();

		static int Main(string[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--device" && i + 1 < args.Length)
					Device.Folder = Path.GetFullPath(args[++i]);
				else
				{
					Console.WriteLine("usage: AndroidHost [--device FOLDER]   (default: ./device)");
					return 2;
				}
			}
			Console.WriteLine("device folder " + Device.Folder);
			Device.Log = log;
			Device.Start(typeof(Teldanor.MobileNav.MainActivity).Assembly);
			ShowErrors();
			bool echo = Console.IsInputRedirected;
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0)
					continue;
				if (echo)
					Console.WriteLine("> " + line);
				if (line == "quit")
					break;
				try { Do(line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries)); }
				catch (Exception e) { Console.WriteLine("error: " + Message(e)); }
				ShowErrors();
			}
			Device.Stop();
			ShowErrors();
			return 0;
		}

		static void Do(string[] w)
		{
			switch (w[0])
			{
				case "show": Console.Write(Device.Describe()); break;
				case "tap": Device.Tap(View(w)); break;
				case "type": Device.Type(View(w) as EditText ?? throw new ArgumentException("not a text field"), w.Length > 2 ? w[2] : ""); break;
				case "pick":
					var list = View(w);
					if (!(list is ListView || list is Spinner || list is SeekBar))
						throw new ArgumentException("not a list, spinner or seek bar");
					Device.Pick(list, (int)Number(w, 2));
					break;
				case "menu": Menu(Arg(w, 1)); break;
				case "button": Button(Arg(w, 1)); break;
				case "touch": Device.Touch(View(w), (float)Number(Args(w), 2), (float)Number(Args(w), 3)); break;
				case "drag":
					var d = Args(w);
					Device.Drag(View(w), (float)Number(d, 2), (float)Number(d, 3), (float)Number(d, 4), (float)Number(d, 5));
					break;
				case "pinch": Device.Pinch(View(w), (float)Number(Args(w), 2), (float)Number(Args(w), 3), (float)Number(Args(w), 4)); break;
				case "fix":
					var f = Args(w);
					Device.GiveFix(Number(f, 1), Number(f, 2), (float)Number(f, 3), (float)Number(f, 4));
					break;
				case "log":
					lock (log)
					{
						Console.Write(log);
						log.GetStringBuilder().Clear();
					}
					break;
				case "back": Device.Back(); break;
				case "wait":
					Thread.Sleep((int)Number(w, 1));
					Device.WaitIdle();
					break;
				default: Console.WriteLine("unknown command; " + Commands); break;
			}
		}

		/// <summary>The words of the line, every one split (the first split keeps the text of "type" whole).</summary>
		static string[] Args(string[] w) { return string.Join(" ", w).Split((char[])null, StringSplitOptions.RemoveEmptyEntries); }

		static string Arg(string[] w, int i)
		{
			if (i >= w.Length)
				throw new ArgumentException("missing argument; " + Commands);
			return w[i];
		}

		static double Number(string[] w, int i) { return double.Parse(Arg(w, i), CultureInfo.InvariantCulture); }

		/// <summary>The shown view on top (the top dialog, else the activity) with the id name (or class name) of the command.</summary>
		static View View(string[] w)
		{
			var name = Arg(w, 1);
			return Device.Find(name) ?? throw new ArgumentException("no view " + name + " on the screen");
		}

		static void Menu(string name)
		{
			if (Device.Menu == null)
				throw new ArgumentException("no menu open");
			Device.PickMenuItem(name);
		}

		/// <summary>A button of the top dialog: positive, negative (the platform's button1 and button2) or by id name.</summary>
		static void Button(string which)
		{
			if (Device.Run(() => Device.Dialogs.Count) == 0)
				throw new ArgumentException("no dialog open");
			var name = which == "positive" ? "button1" : which == "negative" ? "button2" : which;
			Device.Tap(Device.Find(name) ?? throw new ArgumentException("no button " + which + " in the dialog"));
		}

		static string Message(Exception e)
		{
			var text = e.GetType().Name + ": " + e.Message;
			return e.InnerException == null ? text : text + " <- " + Message(e.InnerException);
		}

		/// <summary>Exceptions thrown on the UI thread since the last call (on a phone they end the app).</summary>
		static void ShowErrors()
		{
			lock (Device.Errors)
			{
				foreach (var e in Device.Errors.Skip(errorsShown))
					Console.WriteLine("app error: " + Message(e));
				errorsShown = Device.Errors.Count;
			}
		}
	}
}

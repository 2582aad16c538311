// Stand-in for the phone's shell (am, content): installs the app and the other apps on the stand-in phone and runs one command.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Preferences;
using Hosts;
using Uri = Android.Net.Uri;

namespace Device
{
	/// <summary>A wrong command line.</summary>
	class UsageException : Exception
	{
		public UsageException(string message) : base(message) { }
	}

	/// <summary>
	/// <c>device [--data DIR] COMMAND</c>. The device's state (provider databases, shared preferences)
	/// lives in DIR (default <c>.device</c> in the current directory) between runs.
	/// </summary>
	static class Program
	{
		const string Usage = "usage: device [--data DIR] am broadcast -a ACTION [-d URI] [-p PACKAGE] [EXTRAS] | am startservice -n COMPONENT [-a ACTION] [-d URI] [EXTRAS]"
			+ " | am start -n COMPONENT [--click PREFERENCE_KEY] [--answer yes|no]"
			+ " | content query --uri URI [--projection A:B:C] [--where SQL] [--sort SQL]"
			+ " | content insert --uri URI --bind NAME:TYPE:VALUE... | content update --uri URI --bind NAME:TYPE:VALUE... [--where SQL]"
			+ " | content delete --uri URI [--where SQL]"
			+ "  (EXTRAS: --es K V, --ei K N, --el K N, --ez K true|false; TYPE: s i l b f d)";

		static int Main(string[] args)
		{
			int code = Run(args);
			Console.Out.Flush();
			// Ends threads the app may have left waiting (e.g. on a local socket).
			Environment.Exit(code);
			return code;
		}

		static int Run(string[] args)
		{
			var queue = new Queue<string>(args);
			string dataFolder = Path.Combine(Directory.GetCurrentDirectory(), ".device");
			try {
				if (queue.Count > 0 && queue.Peek() == "--data") {
					queue.Dequeue();
					dataFolder = Take(queue, "--data");
				}
				if (queue.Count < 2)
					throw new UsageException("missing command");
				var tool = queue.Dequeue();
				var command = queue.Dequeue();
				Action<Phone, AppPackage> run;
				if (tool == "am" && command == "broadcast")
					run = Broadcast(queue);
				else if (tool == "am" && command == "startservice")
					run = StartService(queue);
				else if (tool == "am" && command == "start")
					run = Start(queue);
				else if (tool == "content")
					run = Content(command, queue);
				else
					throw new UsageException("unknown command " + tool + " " + command);

				var phone = new Phone(Path.GetFullPath(dataFolder));
				var app = phone.Install(typeof(SmartWatchK9MailNotifierLite.Resource).Assembly);
				WatchHost.Install(phone);
				K9Mail.Install(phone);
				Contacts.Install(phone);
				run(phone, app);
				return 0;
			} catch (UsageException e) {
				Console.Error.WriteLine("Error: " + e.Message);
				Console.Error.WriteLine(Usage);
				return 1;
			} catch (Exception e) {
				Console.Error.WriteLine("Error: " + e.GetType().FullName + ": " + e.Message);
				return 1;
			}
		}

		static string Take(Queue<string> queue, string option)
		{
			if (queue.Count == 0)
				throw new UsageException("missing value after " + option);
			return queue.Dequeue();
		}

		/// <summary>Reads the intent options of <c>am</c> (action, data, package, extras) into the intent; others go to <paramref name="other"/>.</summary>
		static Intent ParseIntent(Queue<string> queue, Func<string, bool> other = null)
		{
			var intent = new Intent();
			while (queue.Count > 0) {
				var option = queue.Dequeue();
				switch (option) {
				case "-a": intent.SetAction(Take(queue, option)); break;
				case "-d": intent.SetData(Uri.Parse(Take(queue, option))); break;
				case "-p": intent.SetPackage(Take(queue, option)); break;
				case "-n": intent.ComponentName = ClassName(Take(queue, option)); break;
				case "--es": intent.PutExtra(Take(queue, option), Take(queue, option)); break;
				case "--ei": intent.PutExtra(Take(queue, option), Number(Take(queue, option), int.Parse)); break;
				case "--el": intent.PutExtra(Take(queue, option), Number(Take(queue, option), long.Parse)); break;
				case "--ez": intent.PutExtra(Take(queue, option), Number(Take(queue, option), bool.Parse)); break;
				default:
					if (other == null || !other(option))
						throw new UsageException("unknown option " + option);
					break;
				}
			}
			return intent;
		}

		static T Number<T>(string text, Func<string, T> parse)
		{
			try {
				return parse(text);
			} catch (FormatException) {
				throw new UsageException("not a valid value: " + text);
			} catch (OverflowException) {
				throw new UsageException("not a valid value: " + text);
			}
		}

		/// <summary>A component as <c>am -n</c> takes it (<c>pkg/.Class</c>, <c>pkg/full.Class</c> or a class name): its class name.</summary>
		static string ClassName(string component)
		{
			if (component == null)
				throw new UsageException("missing -n COMPONENT");
			// Unlike am, which keeps the package of pkg/full.Class as part of the component, this
			// stub keeps only a class name: pkg/.Class gives pkg.Class and pkg/full.Class gives
			// full.Class. The package searched is always the app installed in Run.
			int slash = component.IndexOf('/');
			if (slash < 0)
				return component;
			var name = component.Substring(slash + 1);
			return name.StartsWith(".") ? component.Substring(0, slash) + name : name;
		}

		static Action<Phone, AppPackage> Broadcast(Queue<string> queue)
		{
			var intent = ParseIntent(queue);
			if (intent.Action == null)
				throw new UsageException("missing -a ACTION");
			return (phone, app) => {
				phone.SendBroadcast(intent);
				Console.WriteLine("Broadcast sent: " + intent.Action);
			};
		}

		static Action<Phone, AppPackage> StartService(Queue<string> queue)
		{
			var intent = ParseIntent(queue);
			if (intent.ComponentName == null)
				throw new UsageException("missing -n COMPONENT");
			return (phone, app) => {
				phone.StartService(intent);
				Console.WriteLine("Service started: " + intent.ComponentName);
			};
		}

		static Action<Phone, AppPackage> Start(Queue<string> queue)
		{
			// --click and --answer exist only in this stub; Android's am start has neither. Here
			// they click a preference of the started settings activity and answer the last dialog
			// shown.
			string component = null, click = null, answer = null;
			while (queue.Count > 0) {
				var option = queue.Dequeue();
				switch (option) {
				case "-n": component = Take(queue, option); break;
				case "--click": click = Take(queue, option); break;
				case "--answer": answer = Take(queue, option); break;
				default: throw new UsageException("unknown option " + option);
				}
			}
			var name = ClassName(component);
			if (answer != null && answer != "yes" && answer != "no")
				throw new UsageException("--answer takes yes or no");
			return (phone, app) => {
				var type = app.FindComponent(name);
				if (type == null)
					throw new UsageException("no activity " + name + " in " + app.Name);
				phone.StartActivity(new Intent(phone.GetContext(app.Name), type));
				if (click != null) {
					var activity = phone.Activities.LastOrDefault() as PreferenceActivity;
					if (activity == null)
						throw new UsageException("--click needs a settings activity (PreferenceActivity)");
					var preference = activity.FindPreference(click);
					if (preference == null)
						throw new UsageException("no preference " + click);
					preference.PerformClick();
				}
				if (answer != null) {
					var dialog = phone.Dialogs.LastOrDefault();
					if (dialog == null)
						throw new UsageException("--answer: no dialog shown");
					dialog.Click(answer == "yes");
				}
			};
		}

		static Action<Phone, AppPackage> Content(string command, Queue<string> queue)
		{
			string uri = null, where = null, sort = null;
			string[] projection = null;
			var values = new ContentValues();
			while (queue.Count > 0) {
				var option = queue.Dequeue();
				switch (option) {
				case "--uri": uri = Take(queue, option); break;
				case "--where": where = Take(queue, option); break;
				case "--sort" when command == "query": sort = Take(queue, option); break;
				case "--projection" when command == "query": projection = Take(queue, option).Split(':'); break;
				case "--bind" when command == "insert" || command == "update": Bind(values, Take(queue, option)); break;
				default: throw new UsageException("unknown option " + option);
				}
			}
			if (uri == null)
				throw new UsageException("missing --uri URI");
			if (command == "insert" && where != null)
				throw new UsageException("insert takes no --where");
			if ((command == "insert" || command == "update") && values.Size == 0)
				throw new UsageException("missing --bind NAME:TYPE:VALUE");
			var target = Uri.Parse(uri);
			return (phone, app) => {
				var resolver = phone.GetContext(app.Name).ContentResolver;
				switch (command) {
				case "query":
					Print(resolver.Query(target, projection, where, null, sort));
					break;
				case "insert":
					var inserted = resolver.Insert(target, values);
					// Unlike Android's content tool, which prints nothing after an insert, update
					// or delete, this stub prints the new row's uri or the number of rows changed.
					Console.WriteLine(inserted == null ? "No provider for " + uri : "Inserted: " + inserted);
					break;
				case "update":
					Console.WriteLine("Updated rows: " + resolver.Update(target, values, where, null));
					break;
				case "delete":
					Console.WriteLine("Deleted rows: " + resolver.Delete(target, where, null));
					break;
				default:
					throw new UsageException("unknown command content " + command);
				}
			};
		}

		/// <summary>A <c>--bind NAME:TYPE:VALUE</c> of Android's content tool.</summary>
		static void Bind(ContentValues values, string bind)
		{
			var parts = bind.Split(':', 3);
			if (parts.Length != 3)
				throw new UsageException("--bind takes NAME:TYPE:VALUE, not " + bind);
			string name = parts[0], value = parts[2];
			switch (parts[1]) {
			case "s": values.Put(name, value); break;
			case "i": values.Put(name, Number(value, int.Parse)); break;
			case "l": values.Put(name, Number(value, long.Parse)); break;
			case "b": values.Put(name, Number(value, bool.Parse)); break;
			case "f": values.Put(name, Number(value, s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture))); break;
			case "d": values.Put(name, Number(value, s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture))); break;
			default: throw new UsageException("unknown bind type " + parts[1] + " (s, i, l, b, f, d)");
			}
		}

		/// <summary>Prints the rows as Android's content tool does: <c>Row: n col=value, col=value</c>.</summary>
		static void Print(ICursor cursor)
		{
			if (cursor == null || cursor.Count == 0) {
				Console.WriteLine("No result found.");
				cursor?.Close();
				return;
			}
			var columns = cursor.ColumnNames;
			int n = 0;
			while (cursor.MoveToNext())
				Console.WriteLine("Row: {0} {1}", n++, string.Join(", ", columns.Select((c, i) => c + "=" + Text(cursor, i))));
			cursor.Close();
		}

		static string Text(ICursor cursor, int column)
		{
			if (cursor.IsNull(column))
				return "NULL";
			try {
				cursor.GetBlob(column);
				return "BLOB";
			} catch (InvalidCastException) {
				return cursor.GetString(column);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Database;
using Hosts;
using SmartWatchK9MailNotifierLite.SmartExtension;
using Uri = Android.Net.Uri;

namespace Tests
{
	/// <summary>
	/// A phone in a temporary data folder with the watch host, K9 and the contacts app, and the
	/// app (or the given package) installed.
	/// </summary>
	public sealed class TestPhone : IDisposable
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), "swk9-test-" + Guid.NewGuid().ToString("N"));

		public Phone Phone { get; }
		public WatchHostReceiver Host { get; }
		public Context App { get; }
		public StringWriter Output { get; } = new StringWriter();

		public TestPhone(Type appType = null, bool withHost = true)
		{
			Phone = new Phone(folder, Output);
			App = Phone.GetContext(Phone.Install((appType ?? typeof(SWNotificationService)).Assembly).Name);
			if (withHost)
			{
				Host = WatchHost.Install(Phone);
			}
			K9Mail.Install(Phone);
			Contacts.Install(Phone);
		}

		public void Broadcast(string action, string data = null, string extra = null, string value = null)
		{
			var intent = new Intent(action, data == null ? null : Uri.Parse(data));
			if (extra != null)
			{
				intent.PutExtra(extra, value);
			}
			Phone.SendBroadcast(intent);
		}

		/// <summary>Inserts a row from column/value pairs and returns its id.</summary>
		public long Insert(Uri uri, params object[] columns)
		{
			var values = new ContentValues();
			for (int i = 0; i < columns.Length; i += 2)
			{
				if (columns[i + 1] is string text) values.Put((string)columns[i], text);
				else values.Put((string)columns[i], Convert.ToInt64(columns[i + 1]));
			}
			return long.Parse(App.ContentResolver.Insert(uri, values).LastPathSegment);
		}

		/// <summary>Every row of the uri, each as column → text.</summary>
		public List<Dictionary<string, string>> Rows(Uri uri, string where = null)
		{
			var rows = new List<Dictionary<string, string>>();
			ICursor cursor = App.ContentResolver.Query(uri, null, where, null, null);
			while (cursor.MoveToNext())
			{
				var row = new Dictionary<string, string>();
				for (int i = 0; i < cursor.ColumnNames.Length; i++)
				{
					row[cursor.ColumnNames[i]] = cursor.GetString(i);
				}
				rows.Add(row);
			}
			cursor.Close();
			return rows;
		}

		public void Dispose()
		{
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
		}
	}
}

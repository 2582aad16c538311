// Part of the stand-in for the Android platform (Mono.Android): Android.Preferences — the settings screen and shared preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Preferences
{
	/// <summary>An activity showing the preferences read from a Resources/xml file.</summary>
	public class PreferenceActivity : Activity
	{
		private readonly List<Preference> preferences = new List<Preference>();

		/// <summary>Reads every element with android:key; the key may be "@string/Name".</summary>
		public void AddPreferencesFromResource(int preferencesResId)
		{
			string path = Package.GetResourcePath(preferencesResId);
			XNamespace android = "http://schemas.android.com/apk/res/android";
			foreach (XElement e in XDocument.Load(path).Descendants())
			{
				string key = (string)e.Attribute(android + "key");
				if (key == null) continue;
				preferences.Add(new Preference(Package.ResolveReference(key)));
			}
		}

		/// <summary>Null when no preference has that key.</summary>
		public Preference FindPreference(string key) => preferences.FirstOrDefault(p => p.Key == key);
	}

	/// <summary>One entry of the settings screen. Stand-in: PerformClick clicks it.</summary>
	public class Preference
	{
		internal Preference(string key)
		{
			Key = key;
		}

		public string Key { get; }

		public event EventHandler<PreferenceClickEventArgs> PreferenceClick;

		/// <summary>Stand-in only: clicks the preference.</summary>
		public void PerformClick()
		{
			PreferenceClick?.Invoke(this, new PreferenceClickEventArgs());
		}

		public class PreferenceClickEventArgs : EventArgs { }
	}

	public static class PreferenceManager
	{
		/// <summary>The package's preferences, kept in &lt;DataFolder&gt;/shared_prefs/&lt;package&gt;.xml.</summary>
		public static ISharedPreferences GetDefaultSharedPreferences(Context context)
		{
			return context.Phone.GetSharedPreferences(context.PackageName);
		}
	}

	/// <summary>Shared preferences in memory, loaded from and written to an XML file in Android's format.</summary>
	internal sealed class SharedPreferences : ISharedPreferences
	{
		private readonly string file;
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public SharedPreferences(string file)
		{
			this.file = file;
			if (file == null || !File.Exists(file)) return;
			foreach (XElement e in XDocument.Load(file).Root.Elements())
			{
				string name = (string)e.Attribute("name");
				string value = (string)e.Attribute("value");
				if (e.Name.LocalName == "int") values[name] = int.Parse(value, CultureInfo.InvariantCulture);
			}
		}

		public int GetInt(string key, int defValue) => values.TryGetValue(key, out object v) ? (int)v : defValue;

		public ISharedPreferencesEditor Edit() => new Editor(this);

		private void Apply(Dictionary<string, object> changes)
		{
			foreach (var c in changes) values[c.Key] = c.Value;
			if (file == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			var map = new XElement("map", values.Select(v =>
				new XElement("int", new XAttribute("name", v.Key), new XAttribute("value", ((int)v.Value).ToString(CultureInfo.InvariantCulture)))));
			new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(file);
		}

		private sealed class Editor : ISharedPreferencesEditor
		{
			private readonly SharedPreferences owner;
			private readonly Dictionary<string, object> changes = new Dictionary<string, object>();

			public Editor(SharedPreferences owner) { this.owner = owner; }

			public ISharedPreferencesEditor PutInt(string key, int value) { changes[key] = value; return this; }

			public bool Commit()
			{
				owner.Apply(changes);
				changes.Clear();
				return true;
			}

			public void Dispose() => changes.Clear();
		}
	}
}

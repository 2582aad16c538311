// Part of the stand-in for the Android platform (Mono.Android): Android.Content (contexts, intents, content), .PM and .Res.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.Database;
using Android.OS;
using Uri = Android.Net.Uri;

namespace Android.Content
{
	/// <summary>
	/// Base of the application context, services and activities. A context belongs to a package
	/// installed on a Phone; everything it does goes through that phone.
	/// </summary>
	public abstract class Context
	{
		public const string AlarmService = "alarm";

		private Phone phone;
		private AppPackage package;

		internal void Attach(Phone phone, AppPackage package)
		{
			this.phone = phone;
			this.package = package;
		}

		/// <summary>Stand-in only: the phone this context runs on.</summary>
		public Phone Phone => phone;
		/// <summary>Stand-in only: the package this context belongs to.</summary>
		public AppPackage Package => package;

		public string PackageName => Package.Name;
		public ContentResolver ContentResolver => Phone.ContentResolver;
		public Android.Content.PM.PackageManager PackageManager => Phone.PackageManager;

		public string GetString(int resId) => Package.GetString(resId);
		public string GetText(int resId) => Package.GetString(resId);

		/// <summary>The permission is not checked.</summary>
		public void SendBroadcast(Intent intent, string receiverPermission) => Phone.SendBroadcast(intent);
		public void StartService(Intent service) => Phone.StartService(service);
		public void StartActivity(Intent intent) => Phone.StartActivity(intent);

		/// <summary>"alarm" gives the phone's AlarmManager; other services are not here (null).</summary>
		public Java.Lang.Object GetSystemService(string name) => name == AlarmService ? Phone.AlarmManager : null;
	}

	/// <summary>The application context of a package.</summary>
	internal sealed class ApplicationContext : Context
	{
		public ApplicationContext(Phone phone, AppPackage package) { Attach(phone, package); }
	}

	public abstract class BroadcastReceiver
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	/// <summary>Declares a manifest receiver; its actions come from [IntentFilter].</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute { }

	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000,
	}

	public class DialogClickEventArgs : EventArgs { }

	/// <summary>An intent: action, data, explicit component, package, flags and extras.</summary>
	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";

		private readonly Dictionary<string, object> extras = new Dictionary<string, object>();
		private string componentPackage;

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Uri uri) { Action = action; Data = uri; }
		public Intent(Context packageContext, Type type) { SetClass(packageContext, type); }
		public Intent(Intent o)
		{
			Action = o.Action;
			Data = o.Data;
			Component = o.Component;
			ComponentName = o.ComponentName;
			componentPackage = o.componentPackage;
			Package = o.Package;
			Flags = o.Flags;
			foreach (var e in o.extras) extras[e.Key] = e.Value;
		}

		public string Action { get; private set; }
		public Uri Data { get; private set; }
		public string Package { get; private set; }
		public ActivityFlags Flags { get; private set; }
		/// <summary>Stand-in only: the explicit component class.</summary>
		public Type Component { get; private set; }
		/// <summary>Stand-in only: a component named by full, short or [Register] name, resolved when the intent is used.</summary>
		public string ComponentName { get; set; }

		public Intent SetAction(string action) { Action = action; return this; }
		public Intent SetData(Uri data) { Data = data; return this; }
		public Intent SetPackage(string packageName) { Package = packageName; return this; }
		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		public Intent SetClass(Context packageContext, Type cls)
		{
			Component = cls;
			componentPackage = packageContext?.PackageName;
			return this;
		}

		public Intent PutExtra(string name, string value) => Put(name, value);
		public Intent PutExtra(string name, int value) => Put(name, value);
		public Intent PutExtra(string name, long value) => Put(name, value);
		public Intent PutExtra(string name, bool value) => Put(name, value);
		public Intent PutExtra(string name, IParcelable value) => Put(name, value);
		private Intent Put(string name, object value) { extras[name] = value; return this; }

		/// <summary>Like Android, a value of another type gives the default (null for objects).</summary>
		public string GetStringExtra(string name) => Get<string>(name, null);
		public int GetIntExtra(string name, int defaultValue) => Get(name, defaultValue);
		public bool GetBooleanExtra(string name, bool defaultValue) => Get(name, defaultValue);
		public Java.IO.ISerializable GetSerializableExtra(string name) => Get<Java.IO.ISerializable>(name, null);
		public IParcelable GetParcelableExtra(string name) => Get<IParcelable>(name, null);
		private T Get<T>(string name, T defaultValue) => extras.TryGetValue(name, out object v) && v is T t ? t : defaultValue;

		/// <summary>The Java class name of the component: its [Register] name, else its full name.</summary>
		internal static string JavaName(Type type)
		{
			var register = (Android.Runtime.RegisterAttribute)Attribute.GetCustomAttribute(type, typeof(Android.Runtime.RegisterAttribute));
			return register?.Name ?? type.FullName;
		}

		private string ShortComponent()
		{
			if (Component == null) return null;
			string cls = JavaName(Component);
			string pkg = componentPackage ?? "";
			return cls.StartsWith(pkg + ".", StringComparison.Ordinal) ? pkg + "/" + cls.Substring(pkg.Length) : pkg + "/" + cls;
		}

		/// <summary>The intent as a URI, as Intent.toUri(0) writes it: "&lt;data&gt;#Intent;action=...;end".</summary>
		public string ToURI()
		{
			var sb = new StringBuilder();
			if (Data != null) sb.Append(Data.ToString());
			sb.Append("#Intent;");
			if (Action != null) sb.Append("action=").Append(Uri.Encode(Action)).Append(';');
			if (Flags != 0) sb.Append("launchFlags=0x").Append(((int)Flags).ToString("x")).Append(';');
			if (Package != null) sb.Append("package=").Append(Uri.Encode(Package)).Append(';');
			if (Component != null) sb.Append("component=").Append(Uri.Encode(ShortComponent(), "/")).Append(';');
			foreach (var e in extras)
			{
				string type = e.Value switch { string => "S", bool => "B", int => "i", long => "l", _ => null };
				if (type == null) continue;
				string value = e.Value is bool b ? (b ? "true" : "false") : Convert.ToString(e.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('.').Append(Uri.Encode(e.Key)).Append('=').Append(Uri.Encode(value)).Append(';');
			}
			sb.Append("end");
			return sb.ToString();
		}

		/// <summary>As Android's short form: "act=... dat=... flg=0x... pkg=... cmp=... (has extras)".</summary>
		public override string ToString()
		{
			var parts = new List<string>();
			if (Action != null) parts.Add("act=" + Action);
			if (Data != null) parts.Add("dat=" + Data);
			if (Flags != 0) parts.Add("flg=0x" + ((int)Flags).ToString("x"));
			if (Package != null) parts.Add("pkg=" + Package);
			if (Component != null) parts.Add("cmp=" + ShortComponent());
			else if (ComponentName != null) parts.Add("cmp=" + ComponentName);
			if (extras.Count > 0) parts.Add("(has extras)");
			return string.Join(" ", parts);
		}
	}

	/// <summary>Column values for an insert or update. A bool is stored as 1 or 0, as Android does.</summary>
	public class ContentValues
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void Put(string key, string value) => values[key] = value;
		public void Put(string key, int value) => values[key] = value;
		public void Put(string key, long value) => values[key] = value;
		public void Put(string key, bool value) => values[key] = value ? 1 : 0;
		public void Put(string key, float value) => values[key] = value;
		public void Put(string key, double value) => values[key] = value;
		public void Put(string key, byte[] value) => values[key] = value;

		public int Size => values.Count;
		public ICollection<string> KeySet() => values.Keys.ToList().AsReadOnly();
		/// <summary>Stand-in only: the stored value, or null.</summary>
		public object Get(string key) => values.TryGetValue(key, out object v) ? v : null;
		/// <summary>The value as text (numbers invariant), or null.</summary>
		public string GetAsString(string key) => Get(key) is object v ? Format(v) : null;

		public override string ToString()
		{
			return string.Join(" ", values.Select(e => e.Key + "=" + Format(e.Value)));
		}

		private static string Format(object v) => v switch
		{
			null => "null",
			byte[] b => "byte[" + b.Length + "]",
			_ => Convert.ToString(v, CultureInfo.InvariantCulture),
		};
	}

	/// <summary>A content provider: the resolver hands it the calls for its authority.</summary>
	public abstract class ContentProvider
	{
		public abstract ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);
		public abstract Uri Insert(Uri uri, ContentValues values);
		public abstract int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs);
		public abstract int Delete(Uri uri, string selection, string[] selectionArgs);
	}

	/// <summary>
	/// Routes calls by the URI's authority to the providers added on the phone, and tells content
	/// observers about each change.
	/// </summary>
	public class ContentResolver
	{
		private readonly Phone phone;
		private readonly List<(Uri Uri, bool Descendants, ContentObserver Observer)> observers = new List<(Uri, bool, ContentObserver)>();

		internal ContentResolver(Phone phone) { this.phone = phone; }

		/// <summary>Null when no provider serves the authority.</summary>
		public ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			return phone.FindProvider(uri)?.Query(uri, projection, selection, selectionArgs, sortOrder);
		}

		/// <summary>Null when no provider serves the authority.</summary>
		public Uri Insert(Uri url, ContentValues values)
		{
			ContentProvider provider = phone.FindProvider(url);
			if (provider == null) return null;
			Uri result = provider.Insert(url, values);
			if (result != null) NotifyChange(url, null);
			return result;
		}

		public int Update(Uri uri, ContentValues values, string where, string[] selectionArgs)
		{
			int count = ProviderOrThrow(uri).Update(uri, values, where, selectionArgs);
			if (count > 0) NotifyChange(uri, null);
			return count;
		}

		public int Delete(Uri url, string where, string[] selectionArgs)
		{
			int count = ProviderOrThrow(url).Delete(url, where, selectionArgs);
			if (count > 0) NotifyChange(url, null);
			return count;
		}

		private ContentProvider ProviderOrThrow(Uri uri)
		{
			return phone.FindProvider(uri) ?? throw new Java.Lang.IllegalArgumentException("Unknown URL " + uri);
		}

		public void RegisterContentObserver(Uri uri, bool notifyForDescendents, ContentObserver observer)
		{
			observers.Add((uri, notifyForDescendents, observer));
		}

		public void UnregisterContentObserver(ContentObserver observer)
		{
			observers.RemoveAll(o => o.Observer == observer);
		}

		/// <summary>
		/// Tells the observers of the uri, those of its ancestors that asked for descendants, and those
		/// of its descendants; each through its handler.
		/// </summary>
		public void NotifyChange(Uri uri, ContentObserver observer)
		{
			string[] changed = Segments(uri);
			foreach (var o in observers.ToArray())
			{
				string[] watched = Segments(o.Uri);
				bool match = watched.Length <= changed.Length
					? IsPrefix(watched, changed) && (watched.Length == changed.Length || o.Descendants)
					: IsPrefix(changed, watched);
				if (match) o.Observer.DispatchChange(false);
			}
		}

		private static string[] Segments(Uri uri) => new[] { uri.Authority ?? "" }.Concat(uri.PathSegments).ToArray();
		private static bool IsPrefix(string[] prefix, string[] all) => prefix.Zip(all, (a, b) => a == b).All(x => x);

		/// <summary>
		/// Opens "android.resource://package/id" from an installed package, and
		/// "file://" paths. Anything else throws Java.IO.FileNotFoundException.
		/// </summary>
		public Stream OpenInputStream(Uri uri)
		{
			if (uri.Scheme == "file" && File.Exists(uri.Path)) return File.OpenRead(uri.Path);
			if (uri.Scheme == "android.resource")
			{
				AppPackage package = phone.GetPackage(uri.Authority ?? "");
				IList<string> segments = uri.PathSegments;
				string path = null;
				if (package != null && segments.Count == 1 && int.TryParse(segments[0], NumberStyles.None, CultureInfo.InvariantCulture, out int id))
				{
					path = package.GetResourcePath(id);
				}
				if (path != null) return File.OpenRead(path);
				throw new Java.IO.FileNotFoundException("Resource does not exist: " + uri);
			}
			throw new Java.IO.FileNotFoundException("No content provider: " + uri);
		}
	}

	public interface ISharedPreferences
	{
		int GetInt(string key, int defValue);
		ISharedPreferencesEditor Edit();
	}

	/// <summary>Collects changes; Commit writes them. Disposing drops what was not committed.</summary>
	public interface ISharedPreferencesEditor : IDisposable
	{
		ISharedPreferencesEditor PutInt(string key, int value);
		bool Commit();
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum PackageInfoFlags
	{
		MetaData = 128,
	}

	public class PackageInfo
	{
		public int VersionCode { get; internal set; }
	}

	/// <summary>Answers from the packages installed on the phone.</summary>
	public class PackageManager
	{
		private readonly Phone phone;
		internal PackageManager(Phone phone) { this.phone = phone; }

		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			AppPackage package = phone.GetPackage(packageName);
			return new PackageInfo { VersionCode = package.VersionCode };
		}
	}
}

namespace Android.Content.Res
{
	/// <summary>Only its exception is used: a resource id that the package does not have.</summary>
	public sealed class Resources
	{
		private Resources() { }

		public class NotFoundException : Java.Lang.Exception
		{
			public NotFoundException(string message) : base(message) { }
		}
	}
}

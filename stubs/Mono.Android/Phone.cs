// Part of the stand-in for the Android platform (Mono.Android): the phone itself — installed packages, routing and a record of what apps did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Uri = Android.Net.Uri;

namespace Android.App
{
	/// <summary>
	/// The phone everything runs on: installed packages, providers, receivers, running services,
	/// and a record of what the apps did (toasts, dialogs, started activities, alarms).
	/// Everything is synchronous: a broadcast or service start has run to its end when the call returns.
	/// </summary>
	public class Phone
	{
		private readonly TextWriter output;
		private readonly Dictionary<string, AppPackage> packages = new Dictionary<string, AppPackage>();
		private readonly Dictionary<string, Context> contexts = new Dictionary<string, Context>();
		private readonly Dictionary<string, ContentProvider> providers = new Dictionary<string, ContentProvider>();
		private readonly List<(string Package, BroadcastReceiver Receiver)> receivers = new List<(string, BroadcastReceiver)>();
		private readonly Dictionary<Service, int> startIds = new Dictionary<Service, int>();
		private readonly Dictionary<string, Android.Preferences.SharedPreferences> preferences = new Dictionary<string, Android.Preferences.SharedPreferences>();

		/// <param name="dataFolder">Where state is kept between runs (shared preferences); null keeps nothing.</param>
		/// <param name="output">Where toasts, dialogs and started activities are printed; defaults to Console.Out.</param>
		public Phone(string dataFolder, TextWriter output = null)
		{
			DataFolder = dataFolder;
			this.output = output;
			ContentResolver = new ContentResolver(this);
			PackageManager = new PackageManager(this);
			AlarmManager = new AlarmManager(this);
			AddPackage("android");
		}

		public string DataFolder { get; }
		public TextWriter Output => output ?? Console.Out;

		internal ContentResolver ContentResolver { get; }
		internal PackageManager PackageManager { get; }
		internal AlarmManager AlarmManager { get; }

		/// <summary>Running services.</summary>
		public IList<Service> Services { get; } = new List<Service>();
		/// <summary>Created activities.</summary>
		public IList<Activity> Activities { get; } = new List<Activity>();
		/// <summary>Activity intents that no app here handles (a market: page), recorded.</summary>
		public IList<Intent> StartedActivities { get; } = new List<Intent>();
		public IList<string> Toasts { get; } = new List<string>();
		/// <summary>Dialogs on the screen: shown and not yet closed.</summary>
		public IList<AlertDialog> Dialogs { get; } = new List<AlertDialog>();
		/// <summary>Pending alarms.</summary>
		public IList<Alarm> Alarms { get; } = new List<Alarm>();

		internal void Print(string line) => Output.WriteLine(line);

		/// <summary>Installs an app: its manifest and Resources/ are read from the folder named after the assembly, beside it.</summary>
		public AppPackage Install(Assembly assembly)
		{
			return Add(new AppPackage(assembly));
		}

		/// <summary>A package of another app, without an assembly.</summary>
		public AppPackage AddPackage(string packageName)
		{
			return Add(new AppPackage(packageName));
		}

		private AppPackage Add(AppPackage package)
		{
			packages[package.Name] = package;
			contexts.Remove(package.Name);
			return package;
		}

		public AppPackage GetPackage(string packageName)
		{
			return packageName != null && packages.TryGetValue(packageName, out AppPackage p) ? p : null;
		}

		/// <summary>The package's application context (one per package).</summary>
		public Context GetContext(string packageName)
		{
			AppPackage package = GetPackage(packageName);
			if (!contexts.TryGetValue(packageName, out Context context))
			{
				context = new ApplicationContext(this, package);
				contexts[packageName] = context;
			}
			return context;
		}

		/// <summary>Serves content:// URIs of that authority.</summary>
		public void AddProvider(string authority, ContentProvider provider)
		{
			providers[authority] = provider;
		}

		internal ContentProvider FindProvider(Uri uri)
		{
			return uri?.Authority != null && providers.TryGetValue(uri.Authority, out ContentProvider p) ? p : null;
		}

		/// <summary>The receiver gets every broadcast whose intent names packageName (Intent.Package).</summary>
		public void AddReceiver(string packageName, BroadcastReceiver receiver)
		{
			receivers.Add((packageName, receiver));
		}

		/// <summary>
		/// With Intent.Package: the receivers added for that package and its matching manifest receivers.
		/// Else with a component: that receiver. Else every matching manifest receiver. Each gets its own copy.
		/// </summary>
		public void SendBroadcast(Intent intent)
		{
			var targets = new List<(AppPackage Package, Func<BroadcastReceiver> Create)>();
			if (intent.Package != null)
			{
				AppPackage package = GetPackage(intent.Package);
				foreach (var r in receivers.Where(r => r.Package == intent.Package).ToList())
				{
					targets.Add((package, () => r.Receiver));
				}
				if (package != null)
				{
					foreach (Type type in package.MatchingReceivers(intent)) targets.Add((package, () => Create<BroadcastReceiver>(type)));
				}
			}
			else if (intent.Component != null || intent.ComponentName != null)
			{
				var (type, package) = Resolve(intent);
				if (type != null && typeof(BroadcastReceiver).IsAssignableFrom(type)) targets.Add((package, () => Create<BroadcastReceiver>(type)));
			}
			else
			{
				foreach (AppPackage package in packages.Values.ToList())
				{
					foreach (Type type in package.MatchingReceivers(intent)) targets.Add((package, () => Create<BroadcastReceiver>(type)));
				}
			}
			foreach (var t in targets)
			{
				Context context = t.Package != null ? GetContext(t.Package.Name) : null;
				t.Create().OnReceive(context, new Intent(intent));
			}
		}

		/// <summary>
		/// Starts the service named by the intent's component: created once (OnCreate), then
		/// OnStartCommand on each start.
		/// </summary>
		public void StartService(Intent intent)
		{
			var (type, package) = Resolve(intent);
			if (type == null || !typeof(Service).IsAssignableFrom(type))
			{
				Android.Util.Log.Warn("ActivityManager", "Unable to start service " + intent + ": not found");
				return;
			}
			Service service = Services.FirstOrDefault(s => s.GetType() == type);
			if (service == null)
			{
				service = Create<Service>(type);
				service.Attach(this, package);
				Services.Add(service);
				startIds[service] = 0;
				service.OnCreate();
			}
			if (!Services.Contains(service)) return;
			int startId = startIds[service] = startIds[service] + 1;
			service.OnStartCommand(new Intent(intent), 0, startId);
		}

		internal void StopService(Service service)
		{
			if (Services.Remove(service))
			{
				startIds.Remove(service);
				service.OnDestroy();
			}
		}

		/// <summary>An activity of an installed app is created (OnCreate(null)); any other intent is recorded.</summary>
		public void StartActivity(Intent intent)
		{
			var (type, package) = Resolve(intent);
			if (type != null && typeof(Activity).IsAssignableFrom(type))
			{
				Activity activity = Create<Activity>(type);
				activity.Attach(this, package);
				activity.Create();
				Activities.Add(activity);
				Print("Activity: " + Intent.JavaName(type));
				return;
			}
			StartedActivities.Add(new Intent(intent));
			Print("Activity: " + intent);
		}

		private (Type, AppPackage) Resolve(Intent intent)
		{
			foreach (AppPackage package in packages.Values)
			{
				if (intent.Component != null)
				{
					if (package.Assembly != null && package.Assembly == intent.Component.Assembly) return (intent.Component, package);
				}
				else if (intent.ComponentName != null)
				{
					Type type = package.FindComponent(intent.ComponentName);
					if (type != null) return (type, package);
				}
			}
			return (null, null);
		}

		private static T Create<T>(Type type) => (T)Activator.CreateInstance(type, nonPublic: true);

		internal Android.Preferences.SharedPreferences GetSharedPreferences(string packageName)
		{
			if (!preferences.TryGetValue(packageName, out var prefs))
			{
				string file = DataFolder == null ? null : System.IO.Path.Combine(DataFolder, "shared_prefs", packageName + ".xml");
				prefs = new Android.Preferences.SharedPreferences(file);
				preferences[packageName] = prefs;
			}
			return prefs;
		}
	}

	/// <summary>A pending alarm.</summary>
	public class Alarm
	{
		internal Alarm(long triggerAtMillis, PendingIntent operation)
		{
			TriggerAtMillis = triggerAtMillis;
			Operation = operation;
		}

		public long TriggerAtMillis { get; }
		public PendingIntent Operation { get; }
	}

	/// <summary>An installed package: its name, assembly, manifest and resources.</summary>
	public class AppPackage
	{
		private const string AndroidNs = "http://schemas.android.com/apk/res/android";
		private readonly Dictionary<int, (string Kind, string Name)> resourceIds = new Dictionary<int, (string, string)>();
		private readonly Dictionary<string, string> strings = new Dictionary<string, string>();
		private readonly List<Type> components = new List<Type>();

		internal AppPackage(string name) { Name = name; }

		internal AppPackage(Assembly assembly)
		{
			Assembly = assembly;
			Folder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(assembly.Location), assembly.GetName().Name);
			string manifest = System.IO.Path.Combine(Folder, "Properties", "AndroidManifest.xml");
			if (File.Exists(manifest))
			{
				XElement root = XDocument.Load(manifest).Root;
				Name = (string)root.Attribute("package");
				int.TryParse((string)root.Attribute(XName.Get("versionCode", AndroidNs)), NumberStyles.Integer, CultureInfo.InvariantCulture, out int versionCode);
				VersionCode = versionCode;
			}
			Name ??= assembly.GetName().Name;

			Type[] types;
			try { types = assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
			foreach (Type type in types)
			{
				if (type.Name == "Resource" && type.IsClass) ReadResourceIds(type);
				bool component = typeof(BroadcastReceiver).IsAssignableFrom(type) || typeof(Service).IsAssignableFrom(type) || typeof(Activity).IsAssignableFrom(type);
				if (component && !type.IsAbstract) components.Add(type);
			}
			string values = System.IO.Path.Combine(Folder, "Resources", "values");
			if (Directory.Exists(values))
			{
				foreach (string file in Directory.GetFiles(values, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
				{
					foreach (XElement s in XDocument.Load(file).Root.Elements("string"))
					{
						strings[(string)s.Attribute("name")] = ResourceText(s.Value);
					}
				}
			}
		}

		public string Name { get; }
		/// <summary>Null for a package added with Phone.AddPackage.</summary>
		public Assembly Assembly { get; }
		/// <summary>The package's folder beside the assembly, named after it; null for a package added with Phone.AddPackage.</summary>
		public string Folder { get; }
		/// <summary>android:versionCode of Properties/AndroidManifest.xml.</summary>
		public int VersionCode { get; }

		private void ReadResourceIds(Type resource)
		{
			foreach (Type kind in resource.GetNestedTypes())
			{
				foreach (FieldInfo f in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					if (f.IsLiteral && f.FieldType == typeof(int)) resourceIds[(int)f.GetRawConstantValue()] = (kind.Name.ToLowerInvariant(), f.Name);
				}
			}
		}

		/// <summary>As aapt reads a string resource: escapes, quotes, and runs of white space made one space.</summary>
		private static string ResourceText(string raw)
		{
			var sb = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < raw.Length; i++)
			{
				char c = raw[i];
				if (c == '\\' && i + 1 < raw.Length)
				{
					char n = raw[++i];
					if (n == 'u' && i + 4 < raw.Length && int.TryParse(raw.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
					{
						sb.Append((char)code);
						i += 4;
					}
					else sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
				}
				else if (c == '"') quoted = !quoted;
				else if (!quoted && char.IsWhiteSpace(c))
				{
					if (sb.Length > 0 && sb[sb.Length - 1] != ' ') sb.Append(' ');
				}
				else sb.Append(c);
			}
			return sb.ToString().TrimEnd(' ');
		}

		/// <summary>A string by id: the platform's own ids, or the app's through its Resource class and Resources/values.</summary>
		public string GetString(int id)
		{
			if (id == Android.Resource.String.Yes) return "Yes";
			if (id == Android.Resource.String.No) return "No";
			if (resourceIds.TryGetValue(id, out var r) && r.Kind == "string")
			{
				string value = GetStringByName(r.Name);
				if (value != null) return value;
			}
			throw new Android.Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x") + " in " + Name);
		}

		/// <summary>The value of &lt;string name="..."&gt;, or null.</summary>
		internal string GetStringByName(string name)
		{
			if (strings.TryGetValue(name, out string value)) return value;
			return strings.FirstOrDefault(s => string.Equals(s.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
		}

		/// <summary>"@string/Name" resolved; any other text as it is.</summary>
		internal string ResolveReference(string text)
		{
			const string prefix = "@string/";
			return text != null && text.StartsWith(prefix, StringComparison.Ordinal) ? GetStringByName(text.Substring(prefix.Length)) : text;
		}

		/// <summary>The file of a drawable or xml resource (Resources/&lt;kind&gt;/&lt;name&gt;.*), or null.</summary>
		public string GetResourcePath(int id)
		{
			return resourceIds.TryGetValue(id, out var r) ? FindResourceFile(r.Kind, r.Name) : null;
		}

		internal string FindResourceFile(string kind, string name)
		{
			string resources = Folder == null ? null : System.IO.Path.Combine(Folder, "Resources");
			if (resources == null || !Directory.Exists(resources)) return null;
			var folders = Directory.GetDirectories(resources)
				.Where(d => { string n = System.IO.Path.GetFileName(d).ToLowerInvariant(); return n == kind || n.StartsWith(kind + "-", StringComparison.Ordinal); })
				.OrderBy(d => d.Length);
			return folders.SelectMany(d => Directory.GetFiles(d))
				.FirstOrDefault(f => string.Equals(System.IO.Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>A receiver, service or activity by full name, short name, [Register] name, or "package/.Name".</summary>
		public Type FindComponent(string name)
		{
			int slash = name.IndexOf('/');
			if (slash >= 0)
			{
				string cls = name.Substring(slash + 1);
				name = cls.StartsWith(".", StringComparison.Ordinal) ? name.Substring(0, slash) + cls : cls;
			}
			return components.FirstOrDefault(t => t.FullName == name || Intent.JavaName(t) == name)
				?? components.FirstOrDefault(t => t.Name == name || name.EndsWith("." + t.Name, StringComparison.Ordinal));
		}

		/// <summary>The manifest receivers whose [IntentFilter] matches: the action, and the data scheme if the filter has one (else no data).</summary>
		internal IEnumerable<Type> MatchingReceivers(Intent intent)
		{
			foreach (Type type in components)
			{
				if (!typeof(BroadcastReceiver).IsAssignableFrom(type) || !type.IsDefined(typeof(BroadcastReceiverAttribute), false)) continue;
				var filters = (IntentFilterAttribute[])Attribute.GetCustomAttributes(type, typeof(IntentFilterAttribute));
				if (filters.Any(f => Matches(f, intent))) yield return type;
			}
		}

		private static bool Matches(IntentFilterAttribute filter, Intent intent)
		{
			if (intent.Action == null || filter.Actions == null || !filter.Actions.Contains(intent.Action)) return false;
			return filter.DataScheme != null ? intent.Data?.Scheme == filter.DataScheme : intent.Data == null;
		}
	}
}

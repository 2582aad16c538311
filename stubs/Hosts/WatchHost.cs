// Stand-in for the SmartWatch host app: its registration and notification providers and its receiver for what extensions send it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;

namespace Hosts
{
	/// <summary>The watch host app (LiveWare extension host).</summary>
	public static class WatchHost
	{
		public const string PackageName = "com.sonyericsson.extras.smartwatch";
		public const string RegistrationAuthority = "com.sonyericsson.extras.liveware.aef.registration";
		public const string NotificationAuthority = "com.sonyericsson.extras.liveware.aef.notification";

		const string Id = "_id INTEGER PRIMARY KEY AUTOINCREMENT";

		/// <summary>Tables of Aef/Registration.cs; empty at first.</summary>
		public const string RegistrationSchema = @"
CREATE TABLE IF NOT EXISTS extensions (" + Id + @", name TEXT, configurationActivity TEXT, configurationText TEXT,
  iconLargeUri TEXT, extensionIconUri TEXT, extensionIconUriBlackWhite TEXT, extension_key TEXT,
  notificationApiVersion INTEGER, packageName TEXT);
CREATE TABLE IF NOT EXISTS registrations (" + Id + @", extensionId INTEGER, hostAppPackageName TEXT,
  widgetApiVersion INTEGER, controlApiVersion INTEGER, sensorApiVersion INTEGER);
CREATE TABLE IF NOT EXISTS host_application (" + Id + @", packageName TEXT, version INTEGER, widgetApiVersion INTEGER,
  widgetRefreshrate INTEGER, controlApiVersion INTEGER, sensorApiVersion INTEGER, notificationApiVersion INTEGER);
CREATE TABLE IF NOT EXISTS device (" + Id + @", hostAppId INTEGER, model TEXT, type TEXT, subType TEXT, marketingName TEXT,
  vendor TEXT, uid TEXT, firmwareVersion TEXT, widgetImageHeight INTEGER, widgetImageWidtht INTEGER, vibrator INTEGER,
  accessory_connected INTEGER);
CREATE TABLE IF NOT EXISTS display (" + Id + @", deviceId INTEGER, width INTEGER, height INTEGER, colors INTEGER,
  refreshRate INTEGER, latency INTEGER, tapTouch INTEGER, motionTouch INTEGER);
CREATE TABLE IF NOT EXISTS sensor (" + Id + @", deviceId INTEGER, sensorTypeId INTEGER, resolution NUMERIC, minimumDelay INTEGER,
  maximumRange NUMERIC, name TEXT, sensorId INTEGER, sensorInterrupt INTEGER);
CREATE TABLE IF NOT EXISTS sensor_type (" + Id + @", type TEXT, delicate_data INTEGER);
CREATE TABLE IF NOT EXISTS input (" + Id + @", deviceId INTEGER, keyPadId INTEGER, enabled INTEGER);
CREATE TABLE IF NOT EXISTS keypad (" + Id + @", type INTEGER);
CREATE TABLE IF NOT EXISTS led (" + Id + @", deviceId INTEGER, colors INTEGER);";

		/// <summary>Tables of Aef/Notification.cs and the source_event view; empty at first.</summary>
		public const string NotificationSchema = @"
CREATE TABLE IF NOT EXISTS source (" + Id + @", name TEXT, iconUri1 TEXT, iconUri2 TEXT, iconUriBlackWhite TEXT,
  enabled INTEGER, action_1 TEXT, action_2 TEXT, action_3 TEXT, updateTime INTEGER, textToSpeech TEXT,
  extension_specific_id TEXT, packageName TEXT);
CREATE TABLE IF NOT EXISTS event (" + Id + @", sourceId INTEGER, title TEXT, imageUri TEXT, publishedTime INTEGER,
  personal INTEGER, message TEXT, geoData TEXT, readStatus INTEGER, timeStamp INTEGER, display_name TEXT,
  profile_image_uri TEXT, contacts_reference TEXT, friend_key TEXT);
CREATE VIEW IF NOT EXISTS source_event AS SELECT source.*, event.sourceId, event.title, event.imageUri,
  event.publishedTime, event.personal, event.message, event.geoData, event.readStatus, event.timeStamp,
  event.display_name, event.profile_image_uri, event.contacts_reference, event.friend_key, event._id AS eventId
  FROM event JOIN source ON source._id = event.sourceId;";

		/// <summary>Adds the host package, its two providers and its receiver to the phone.</summary>
		public static WatchHostReceiver Install(Phone phone)
		{
			phone.AddPackage(PackageName);
			phone.AddProvider(RegistrationAuthority, new SqliteProvider(phone, RegistrationAuthority, RegistrationSchema));
			phone.AddProvider(NotificationAuthority, new SqliteProvider(phone, NotificationAuthority, NotificationSchema));
			var receiver = new WatchHostReceiver(phone);
			phone.AddReceiver(PackageName, receiver);
			return receiver;
		}
	}

	/// <summary>
	/// Takes what extensions send the host and prints one line each: widget images, enter-new-level
	/// requests, sensor listener (un)registrations. For a registered sensor it connects to the
	/// extension's local socket and writes the readings set for that sensor.
	/// </summary>
	public class WatchHostReceiver : BroadcastReceiver
	{
		public const string ActionImageUpdate = "com.sonyericsson.extras.aef.widget.IMAGE_UPDATE";
		public const string ActionEnterNewLevel = "com.sonyericsson.extras.aef.widget.ENTER_NEW_LEVEL";
		public const string ActionRegisterListener = "com.sonyericsson.extras.aef.sensor.REGISTER_LISTENER";
		public const string ActionUnregisterListener = "com.sonyericsson.extras.aef.sensor.UNREGISTER_LISTENER";

		/// <summary>A sensor's connection to an extension's socket.</summary>
		class SensorConnection
		{
			public LocalSocket Socket;
			public bool Closed;
		}

		readonly Phone phone;
		readonly object sync = new object();
		readonly Dictionary<int, (long Timestamp, float[] Values)[]> readings = new Dictionary<int, (long, float[])[]>();
		readonly Dictionary<int, SensorConnection> connections = new Dictionary<int, SensorConnection>();

		/// <summary>Every intent received, in order.</summary>
		public IList<Intent> Received { get; } = new List<Intent>();

		/// <summary>The latest widget image of each extension package.</summary>
		public IDictionary<string, Bitmap> WidgetImages { get; } = new Dictionary<string, Bitmap>();

		public WatchHostReceiver(Phone phone)
		{
			this.phone = phone;
		}

		/// <summary>Readings written to an extension that registers a listener for this sensor.</summary>
		public void SetSensorReadings(int sensorId, params (long Timestamp, float[] Values)[] readings)
		{
			lock (sync)
				this.readings[sensorId] = readings;
		}

		public override void OnReceive(Context context, Intent intent)
		{
			lock (sync)
				Received.Add(intent);
			var package = intent.GetStringExtra("aea_package_name");
			switch (intent.Action) {
			case ActionImageUpdate:
				// A widget image is only kept in WidgetImages and its drawn texts printed, whereas
				// the host app sends it on to the watch.
				var image = intent.GetParcelableExtra("widget_image") as Bitmap;
				lock (sync)
					WidgetImages[package ?? ""] = image;
				var texts = image == null ? new string[0] : image.Drawn.OfType<string>();
				phone.Output.WriteLine("Widget image from {0}: {1}", package, string.Join(" | ", texts));
				break;
			case ActionEnterNewLevel:
				phone.Output.WriteLine("Enter new level from {0}", package);
				break;
			case ActionRegisterListener:
				int sensorId = intent.GetIntExtra("sensor_id", -1);
				var socketName = intent.GetStringExtra("local_server_socket_name");
				phone.Output.WriteLine("Sensor listener registered by {0}: sensor {1}, socket {2}, rate {3}, interrupt mode {4}",
					package, sensorId, socketName ?? "(none)", intent.GetIntExtra("requested_rate", -1), intent.GetIntExtra("interrupt_mode", -1));
				if (socketName != null)
					Connect(sensorId, socketName);
				break;
			case ActionUnregisterListener:
				sensorId = intent.GetIntExtra("sensor_id", -1);
				phone.Output.WriteLine("Sensor listener unregistered by {0}: sensor {1}", package, sensorId);
				Close(sensorId);
				break;
			default:
				phone.Output.WriteLine("Host received: {0}", intent.Action);
				break;
			}
		}

		/// <summary>Connects to the extension's socket and writes the sensor's readings, in the background; the connection stays open.</summary>
		void Connect(int sensorId, string socketName)
		{
			Close(sensorId);
			var connection = new SensorConnection();
			(long Timestamp, float[] Values)[] records;
			lock (sync) {
				connections[sensorId] = connection;
				records = readings.TryGetValue(sensorId, out var r) ? r : Array.Empty<(long Timestamp, float[] Values)>();
			}
			// Unlike a host reading the watch's sensor, this stub writes only the readings given
			// to SetSensorReadings, all at once right after connecting, whatever rate was
			// requested. With none set, it writes nothing.
			Task.Run(() => {
				try {
					var socket = new LocalSocket();
					socket.Connect(new LocalSocketAddress(socketName));
					lock (sync) {
						if (connection.Closed) {
							socket.Close();
							return;
						}
						connection.Socket = socket;
					}
					var writer = new BinaryWriter(socket.OutputStream);
					foreach (var record in records) {
						writer.Write(sensorId);
						writer.Write(record.Timestamp);
						writer.Write(record.Values.Length);
						foreach (var value in record.Values)
							writer.Write(value);
					}
					writer.Flush();
				} catch (Exception e) {
					lock (sync)
						if (connection.Closed)
							return;
					phone.Output.WriteLine("Sensor {0}: cannot write to socket {1}: {2}", sensorId, socketName, e.Message);
				}
			});
		}

		void Close(int sensorId)
		{
			lock (sync) {
				if (!connections.TryGetValue(sensorId, out var connection))
					return;
				connections.Remove(sensorId);
				connection.Closed = true;
				connection.Socket?.Close();
			}
		}
	}
}

// The library's example for other extensions: on the stand-in phone and watch host, an extension
// registers, shows the notification widget, and reads an accessory sensor.
using System;
using System.IO;
using System.Threading;
using Android.App;
using Android.Content;
using ExtensionExample;
using Hosts;
using SmartExtensionCS.Utils;
using SmartExtensionCS.Utils.Registration;
using SmartExtensionCS.Utils.Sensor;
using SmartExtensionCS.Utils.Widget;
using Aef = SmartExtensionCS.Aef;

// The data folder comes from the first argument, else a folder under the system temp directory,
// and it is deleted first so that every run starts from an empty folder and the row ids inserted
// below begin afresh.
string dataFolder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "extension-example");
if (Directory.Exists(dataFolder))
{
	Directory.Delete(dataFolder, true);
}
Phone phone = new Phone(dataFolder);
AppPackage package = phone.Install(typeof(ExampleService).Assembly);
// The host must be installed before the Insert calls below, because they go through the content
// resolver to its registration and notification providers.
WatchHostReceiver host = WatchHost.Install(phone);
Context context = phone.GetContext(package.Name);

// The host app and its watch: a widget of the notification widget's size, and an accelerometer.
long hostAppId = Insert(Aef.Registration.HostApp.Uri, "packageName", WatchHost.PackageName, "widgetApiVersion", 1, "controlApiVersion", 0, "sensorApiVersion", 1);
// The device row refers to the host app through hostAppId, the id that Insert read back from the
// new row's uri. It declares a 128 by 110 widget image, which is used by the touch below.
long deviceId = Insert(Aef.Registration.Device.Uri, "hostAppId", hostAppId, "widgetImageWidtht", 128, "widgetImageHeight", 110, "vibrator", 1, "accessory_connected", 1);
long typeId = Insert(Aef.Registration.SensorType.Uri, "type", "Accelerometer", "delicate_data", 0);
// This row ties the device to the sensor type. Its sensorId 1 is the id that the accelerometer is
// later found and read by.
Insert(Aef.Registration.Sensor.Uri, "deviceId", deviceId, "sensorTypeId", typeId, "sensorId", 1, "name", "Accelerometer", "resolution", 1, "minimumDelay", 10, "maximumRange", 20, "sensorInterrupt", 0);

Console.WriteLine("== Register the extension");
// The register request goes to ExampleService as an explicit intent carrying the host's package
// name (see ServiceIntent). The line after it prints the extension id stored for this context and
// the number of API registration rows.
phone.StartService(ServiceIntent(Aef.Registration.Intents.ExtensionRegisterRequestIntent));
Console.WriteLine("registered: extension {0}, widget API registrations {1}", ExtensionUtils.GetExtensionId(context), Count(Aef.Registration.ApiRegistration.Uri));

Console.WriteLine("== Show the widget");
phone.StartService(ServiceIntent(WidgetExtension.StartRefreshImageIntent));
// The inner Insert adds a notification source for this package and returns its id, which the event
// row takes as sourceId. This unread event is what the widget then has to show.
Insert(Aef.Notification.Event.Uri, "sourceId", Insert(Aef.Notification.Source.Uri, "name", "Example", "enabled", 1, "packageName", context.PackageName,
	"iconUri1", ExtensionUtils.GetUriString(context, Resource.Drawable.icon)),
	"title", "Lunch at noon?", "message", "See you there", "publishedTime", Java.Lang.JavaSystem.CurrentTimeMillis(), "readStatus", 0);
// The touch at (64, 55) falls in the middle of the 128 by 110 widget declared for the device.
Intent touch = ServiceIntent(WidgetExtension.OnTouchIntent);
touch.PutExtra(WidgetExtension.ExtraX, 64);
touch.PutExtra(WidgetExtension.ExtraY, 55);
phone.StartService(touch);
phone.StartService(ServiceIntent(WidgetExtension.StopRefreshImageIntent));

Console.WriteLine("== Read the accelerometer");
AccessorySensor sensor = null;
// This walks every host app, device and sensor that the extension reads from the registration
// provider, so sensor ends as the last one listed. With the single row inserted above, that is the
// accelerometer. Had none been found, sensor would stay null and the next line would throw.
foreach (HostApplicationInfo hostApp in HostApplicationInfo.GetHostApplications(context))
{
	foreach (DeviceInfo device in hostApp.Devices)
	{
		foreach (AccessorySensor s in device.Sensors)
		{
			Console.WriteLine("{0}: sensor {1} {2}, range {3}, interrupt {4}", hostApp.PackageName, s.SensorId, s.Type.Name, s.MaximumRange, s.IsInterruptModeSupported);
			sensor = s;
		}
	}
}
// The readings must be set before the handler registers, because the host reads the readings
// stored for the sensor id when the register intent arrives.
host.SetSensorReadings(sensor.SensorId, (1000L, new float[] { 0.1f, 0.2f, 9.8f }), (1100L, new float[] { 0.3f, 0.1f, 9.7f }));
// The count of 2 matches the two readings. Wait returns once both have signalled or after 10
// seconds, whichever comes first.
CountdownEvent readings = new CountdownEvent(2);
sensor.RegisterFixedRateHandler((s, e) =>
{
	Console.WriteLine("reading of sensor {0} at {1}: {2}", e.SensorId, e.TimeStamp, string.Join(", ", e.Values));
	readings.Signal();
}, Aef.Sensor.SensorRates.Normal);
readings.Wait(TimeSpan.FromSeconds(10));
sensor.UnregisterHandler();

Intent ServiceIntent(string action)
{
	Intent intent = new Intent(action);
	intent.SetClass(context, typeof(ExampleService));
	intent.PutExtra(Aef.Registration.Intents.ExtraAhaPackageName, WatchHost.PackageName);
	return intent;
}

long Insert(Android.Net.Uri uri, params object[] columns)
{
	ContentValues values = new ContentValues();
	for (int i = 0; i < columns.Length; i += 2)
	{
		if (columns[i + 1] is string text) values.Put((string)columns[i], text);
		else values.Put((string)columns[i], Convert.ToInt64(columns[i + 1]));
	}
	return long.Parse(context.ContentResolver.Insert(uri, values).LastPathSegment);
}

int Count(Android.Net.Uri uri)
{
	// This queries all columns of all rows, takes the count, and closes the cursor before
	// returning.
	Android.Database.ICursor cursor = context.ContentResolver.Query(uri, null, null, null, null);
	int count = cursor.Count;
	cursor.Close();
	return count;
}

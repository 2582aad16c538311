/*
 * Runs the example extension as an ExtensionService. The base class asks it for a new
 * ExampleRegistrationInformation at each registration, and for a NotificationWidgetExtension when
 * a host app starts a widget. The registration information asks for notification API 1, the
 * notification widget's API version, no control API and sensor API 1. It accepts only the
 * notification widget's exact size, and every sensor.
 */
using Android.App;
using Android.Content;
using Android.OS;
using SmartExtensionCS.Utils;
using SmartExtensionCS.Utils.Registration;
using SmartExtensionCS.Utils.Sensor;
using SmartExtensionCS.Utils.Widget;
using Aef = SmartExtensionCS.Aef;

namespace ExtensionExample
{
	/// <summary>
	/// An extension that shows the notification widget and uses the accessory's sensors.
	/// </summary>
	[Service]
	public class ExampleService : ExtensionService
	{
		/// <summary>
		/// Passed to the base class and also written into the extension row below, so both carry
		/// the same key.
		/// </summary>
		public const string Key = "com.example.extensionexample.key";

		public ExampleService() : base(Key)
		{
		}

		protected override RegistrationInformation GetRegistrationInformation()
		{
			return new ExampleRegistrationInformation(this);
		}

		protected override WidgetExtension CreateWidgetExtension(string hostAppPackageName)
		{
			// The base class calls this only when it has no widget for this host package yet. The
			// Handler is created on the thread that runs OnStartCommand.
			return new NotificationWidgetExtension(this, new Handler(), hostAppPackageName, ExtensionKey, Resource.String.NoEvents, Resource.Drawable.icon);
		}
	}

	/// <summary>
	/// Needs the widget API at the notification widget's size, and the sensor API for any sensor.
	/// </summary>
	public class ExampleRegistrationInformation : RegistrationInformation
	{
		private readonly Context context_;

		public ExampleRegistrationInformation(Context context)
		{
			context_ = context;
		}

		public override int RequiredNotificationApiVersion { get { return 1; } }

		public override int RequiredWidgetApiVersion { get { return NotificationWidgetExtension.RequiredApiVersion; } }

		public override int RequiredControlApiVersion { get { return ApiNotRequired; } }

		public override int RequiredSensorApiVersion { get { return 1; } }

		public override ContentValues ExtensionRegistrationConfiguration
		{
			get
			{
				ContentValues values = new ContentValues();
				values.Put(Aef.Registration.ExtensionColumns.Name, context_.GetString(Resource.String.ExtensionName));
				values.Put(Aef.Registration.ExtensionColumns.ExtensionKey, ExampleService.Key);
				values.Put(Aef.Registration.ExtensionColumns.ExtensionIconUri, ExtensionUtils.GetUriString(context_, Resource.Drawable.icon));
				// This stores the same value as RequiredNotificationApiVersion. Because it is
				// above 0, registration also runs the source step, but with no override of
				// SourceRegistrationConfigurations that step finds nothing to register.
				values.Put(Aef.Registration.ExtensionColumns.NotificationApiVersion, RequiredNotificationApiVersion);
				values.Put(Aef.Registration.ExtensionColumns.PackageName, context_.PackageName);
				return values;
			}
		}

		public override bool IsWidgetSizeSupported(int width, int height)
		{
			// Both width and height must match exactly; any other size gives false, so that host
			// gets a widget API version of 0.
			return width == NotificationWidgetExtension.SupportedWidgetWidth && height == NotificationWidgetExtension.SupportedWidgetHeight;
		}

		public override bool IsSensorSupported(AccessorySensor sensor)
		{
			return true;
		}
	}
}

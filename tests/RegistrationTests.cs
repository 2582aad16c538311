/*
 * Checks the extension's registration through TestPhone. It covers the rows a register request
 * writes to the extension and source tables, and shows that a later broadcast rewrites them
 * without a second update message. It also checks that an accessory connection starts no service.
 * The remaining tests insert host app and device rows linked by hostAppId, then run ExampleService
 * or an ExampleRegistrationInformation subclass to see which APIs a host is judged to offer.
 */
using Android.Content;
using ExtensionExample;
using SmartExtensionCS.Utils.Registration;
using Xunit;
using Aef = SmartExtensionCS.Aef;

namespace Tests
{
	public class RegistrationTests
	{
		/// <summary>
		/// The app's package name, on which the expected class names and resource URIs are built.
		/// </summary>
		const string Package = "jp.android.zentano.SmartWatchK9MailNotifierLite";

		[Fact]
		public void ARegisterRequestRegistersTheExtensionAndItsSourceAndShowsTheUpdateMessage()
		{
			using var phone = new TestPhone();
			// One register broadcast must produce exactly one extension row and one source row.
			phone.Broadcast(Aef.Registration.Intents.ExtensionRegisterRequestIntent);

			var extension = Assert.Single(phone.Rows(Aef.Registration.Extension.Uri));
			Assert.Equal("K9 Mail Notifier Lite", extension["name"]);
			Assert.Equal(Package + ".SWPreferenceActivity", extension["configurationActivity"]);
			Assert.Equal("K9 Mail Notifier Lite settings", extension["configurationText"]);
			// Icon URIs use the android.resource form with the drawable id in decimal.
			Assert.Equal("android.resource://" + Package + "/2130837508", extension["extensionIconUri"]);
			Assert.Equal("android.resource://" + Package + "/2130837507", extension["iconLargeUri"]);
			Assert.Equal("jp.android.zentano.smartwatchk9mailnotificater_lite.key", extension["extension_key"]);
			// Row values are read back as strings, so numeric columns are compared as text.
			Assert.Equal("1", extension["notificationApiVersion"]);
			Assert.Equal(Package, extension["packageName"]);

			var source = Assert.Single(phone.Rows(Aef.Notification.Source.Uri));
			Assert.Equal("EXTENSION_SPECIFICID_JP_ANDROID_ZENTANO_SMARTWATCHK9MAILNOTIFIER_LITE", source["extension_specific_id"]);
			Assert.Equal("1", source["enabled"]);
			Assert.Equal("Remove", source["action_1"]);
			Assert.Equal("K9 Mail", source["name"]);
			Assert.Equal("New mail", source["textToSpeech"]);
			Assert.Equal("android.resource://" + Package + "/2130837506", source["iconUri1"]);
			Assert.Equal(Package, source["packageName"]);

			// This app writes no API registration row; its update message is linked to the new
			// source through sourceId.
			Assert.Empty(phone.Rows(Aef.Registration.ApiRegistration.Uri));
			var message = Assert.Single(phone.Rows(Aef.Notification.Event.Uri));
			Assert.Equal("K9 Mail Notifier Lite was updated", message["display_name"]);
			Assert.Equal("Thank you for using the Lite version. The normal version is on the market.", message["message"]);
			Assert.Equal(source["_id"], message["sourceId"]);
			// Handling the request must leave no service running.
			Assert.Empty(phone.Phone.Services);
		}

		[Fact]
		public void ALaterRequestUpdatesTheRowsAndShowsNoSecondMessage()
		{
			using var phone = new TestPhone();
			phone.Broadcast(Aef.Registration.Intents.ExtensionRegisterRequestIntent);
			var values = new ContentValues();
			// Renaming both rows to "old" lets the next broadcast show whether it overwrites them.
			values.Put("name", "old");
			phone.App.ContentResolver.Update(Aef.Registration.Extension.Uri, values, null, null);
			phone.App.ContentResolver.Update(Aef.Notification.Source.Uri, values, null, null);

			// A locale change reruns registration: both names are restored, and the event table
			// still holds only the first update message.
			phone.Broadcast("android.intent.action.LOCALE_CHANGED");

			Assert.Equal("K9 Mail Notifier Lite", Assert.Single(phone.Rows(Aef.Registration.Extension.Uri))["name"]);
			Assert.Equal("K9 Mail", Assert.Single(phone.Rows(Aef.Notification.Source.Uri))["name"]);
			Assert.Single(phone.Rows(Aef.Notification.Event.Uri));
		}

		[Fact]
		public void AnAccessoryConnectionLeavesTheServiceStopped()
		{
			using var phone = new TestPhone();
			// A connected device row exists, yet the connection broadcast must still leave
			// Services empty.
			phone.Insert(Aef.Registration.Device.Uri, "hostAppId", 1, "accessory_connected", 1);

			phone.Broadcast(Aef.Registration.Intents.AccessoryConnectionIntent);

			Assert.Empty(phone.Phone.Services);
		}

		[Fact]
		public void AHostAppGetsARegistrationsRowOnlyWhereTheExtensionCanUseItsApi()
		{
			using var phone = new TestPhone(typeof(ExampleService));
			long fitting = phone.Insert(Aef.Registration.HostApp.Uri, "packageName", "host.fitting", "widgetApiVersion", 1, "controlApiVersion", 0, "sensorApiVersion", 0);
			// The two hosts differ only in their device's widget size, 128 x 110 against 220 x
			// 176. Only the first gets a registration row, so the example accepts that size and
			// not the other.
			phone.Insert(Aef.Registration.Device.Uri, "hostAppId", fitting, "widgetImageWidtht", 128, "widgetImageHeight", 110, "vibrator", 1);
			long otherSize = phone.Insert(Aef.Registration.HostApp.Uri, "packageName", "host.other", "widgetApiVersion", 1, "controlApiVersion", 0, "sensorApiVersion", 0);
			phone.Insert(Aef.Registration.Device.Uri, "hostAppId", otherSize, "widgetImageWidtht", 220, "widgetImageHeight", 176, "vibrator", 1);
			var intent = new Intent(Aef.Registration.Intents.ExtensionRegisterRequestIntent);
			intent.SetClass(phone.App, typeof(ExampleService));

			// The intent names ExampleService explicitly, so StartService runs that class, which
			// writes the registrations.
			phone.Phone.StartService(intent);

			var registration = Assert.Single(phone.Rows(Aef.Registration.ApiRegistration.Uri));
			Assert.Equal("host.fitting", registration["hostAppPackageName"]);
			Assert.Equal("1", registration["widgetApiVersion"]);
			Assert.Equal("0", registration["sensorApiVersion"]);
			// The row carries the host's API versions and the id of the extension row.
			Assert.Equal(Assert.Single(phone.Rows(Aef.Registration.Extension.Uri))["_id"], registration["extensionId"]);
		}

		[Fact]
		public void ANewerRequiredApiThanTheHostOffersIsNotAvailable()
		{
			using var phone = new TestPhone();
			long hostId = phone.Insert(Aef.Registration.HostApp.Uri, "packageName", "host", "widgetApiVersion", 1, "controlApiVersion", 1, "sensorApiVersion", 1);
			long deviceId = phone.Insert(Aef.Registration.Device.Uri, "hostAppId", hostId, "widgetImageWidtht", 128, "widgetImageHeight", 110);
			phone.Insert(Aef.Registration.Display.Uri, "deviceId", deviceId, "width", 128, "height", 128);
			long typeId = phone.Insert(Aef.Registration.SensorType.Uri, "type", "Light");
			// The host offers version 1 of each API, and its device has a 128 x 128 display and a
			// light sensor, so only the version check is left to refuse.
			phone.Insert(Aef.Registration.Sensor.Uri, "deviceId", deviceId, "sensorTypeId", typeId, "sensorId", 1, "name", "Light");
			var host = HostApplicationInfo.GetHostApplications(phone.App)[0];
			var info = new RequiresApi2(phone.App);

			Assert.False(info.IsSupportedWidgetAvailable(phone.App, host));
			Assert.False(info.IsSupportedSensorAvailable(phone.App, host));
			Assert.False(info.IsSupportedControlAvailable(phone.App, host));
		}

		class RequiresApi2 : ExampleRegistrationInformation
		{
			public RequiresApi2(Context context) : base(context) { }
			/// <summary>
			/// Each required version is 2, above the host's 1, and every display size is accepted,
			/// so the version is the only reason for false.
			/// </summary>
			public override int RequiredWidgetApiVersion { get { return 2; } }
			public override int RequiredSensorApiVersion { get { return 2; } }
			public override int RequiredControlApiVersion { get { return 2; } }
			public override bool IsDisplaySizeSupported(int width, int height) { return true; }
		}
	}
}

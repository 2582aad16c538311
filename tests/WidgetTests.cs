/*
 * Starts the example service with widget intents the way the watch host would, then reads the
 * host's last drawn image as text to check which event is shown. Sources and events are inserted
 * through the content resolver; the service reacts to them, to its refresh alarm and to touch
 * intents, and each image it sends is counted among the host's received intents.
 */
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using ExtensionExample;
using Hosts;
using SmartExtensionCS.Utils;
using SmartExtensionCS.Utils.Widget;
using Xunit;
using Aef = SmartExtensionCS.Aef;
using Uri = Android.Net.Uri;

namespace Tests
{
	public class WidgetTests
	{
		const long Hour = 3600000;

		/// <summary>Starts the example service with a widget intent from the watch host, as the host does.</summary>
		static void Send(TestPhone phone, string action, int x = 0, int y = 0)
		{
			var intent = new Intent(action);
			intent.SetClass(phone.App, typeof(ExampleService));
			// The extras carry the host package and the touch position; x and y matter only for
			// the touch intent.
			intent.PutExtra(Aef.Registration.Intents.ExtraAhaPackageName, WatchHost.PackageName);
			intent.PutExtra(WidgetExtension.ExtraX, x);
			intent.PutExtra(WidgetExtension.ExtraY, y);
			phone.Phone.StartService(intent);
		}

		/// <summary>
		/// The source row uses the app's own package name, with enabled defaulting to 1.
		/// </summary>
		static long Source(TestPhone phone, string iconUri, int enabled = 1) =>
			phone.Insert(Aef.Notification.Source.Uri, "name", "Example", "enabled", enabled, "packageName", phone.App.PackageName, "iconUri1", iconUri);

		static string IconUri(TestPhone phone) => ExtensionUtils.GetUriString(phone.App, Resource.Drawable.icon);

		static long Now() => Java.Lang.JavaSystem.CurrentTimeMillis();

		/// <summary>The host's latest image: texts, and bitmaps by width (icon.png is 30 px).</summary>
		static string Image(TestPhone phone) =>
			string.Join(" | ", phone.Host.WidgetImages[phone.App.PackageName].Drawn.Select(d => d is Bitmap b ? $"[{b.Width}px]" : d));

		static int Images(TestPhone phone) => phone.Host.Received.Count(i => i.Action == WidgetExtension.ImageUpdateIntent);

		[Fact]
		public void StartShowsTheNewestEventOfEnabledSources()
		{
			using var phone = new TestPhone(typeof(ExampleService));
			string icon = Path.Combine(Directory.CreateDirectory(phone.Phone.DataFolder).FullName, "source.png");
			File.WriteAllBytes(icon, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 8, 0, 0, 0, 8 });
			long source = Source(phone, "file://" + icon);
			long contact = phone.Insert(Uri.Parse("content://com.android.contacts/contacts"), "display_name", "Alice");
			// Three hours back keeps every event more than an hour old, so no refresh alarm is set
			// and the formatted time is stable.
			long time = Now() - 3 * Hour;
			phone.Insert(Aef.Notification.Event.Uri, "sourceId", source, "title", "Older", "publishedTime", time - 60000, "readStatus", 0);
			phone.Insert(Aef.Notification.Event.Uri, "sourceId", source, "title", "Read", "publishedTime", time - 120000, "readStatus", 1);
			// This event is the newest but its source is disabled, so it must not be shown.
			phone.Insert(Aef.Notification.Event.Uri, "sourceId", Source(phone, IconUri(phone), enabled: 0), "title", "Hidden", "publishedTime", time + 60000, "readStatus", 0);
			// The newest event of the enabled source has a title, a message, a contact reference
			// resolved to the name Alice and a profile image.
			phone.Insert(Aef.Notification.Event.Uri, "sourceId", source, "title", "Lunch?", "message", "See you", "publishedTime", time, "readStatus", 0,
				"contacts_reference", "content://com.android.contacts/contacts/" + contact, "profile_image_uri", IconUri(phone));

			Send(phone, WidgetExtension.StartRefreshImageIntent);

			Assert.Equal($"[30px] | {ExtensionUtils.GetFormattedTime(time)} | Lunch? | Alice | [8px] | 2", Image(phone));
			Assert.Contains(phone.Phone.Services, s => s is ExampleService);
		}

		[Fact]
		public void ShowsNoEventsAndRedrawsWhenEventsChange()
		{
			using var phone = new TestPhone(typeof(ExampleService));
			long source = Source(phone, IconUri(phone));
			Send(phone, WidgetExtension.StartRefreshImageIntent);
			Assert.Equal("No events | [30px]", Image(phone));

			long time = Now() - 3 * Hour;
			// Inserting a row redraws without any intent from the test, so a second image is sent,
			// and an event with only a message is still shown.
			long e = phone.Insert(Aef.Notification.Event.Uri, "sourceId", source, "message", "Only a message", "publishedTime", time, "readStatus", 1);
			Assert.Equal(2, Images(phone));
			Assert.Equal($"{ExtensionUtils.GetFormattedTime(time)} | Only a message | [30px]", Image(phone));

			// Deleting the only event brings the image back to "No events" with a third image
			// sent.
			phone.App.ContentResolver.Delete(Aef.Notification.Event.Uri, "_id = " + e, null);
			Assert.Equal(3, Images(phone));
			Assert.Equal("No events | [30px]", Image(phone));
		}

		[Fact]
		public void AnEventWithinTheHourRefreshesAtTheNextMinuteUntilStopped()
		{
			using var phone = new TestPhone(typeof(ExampleService));
			long source = Source(phone, IconUri(phone));
			phone.Insert(Aef.Notification.Event.Uri, "sourceId", source, "title", "Now", "publishedTime", Now(), "readStatus", 0);
			long before = Now();
			Send(phone, WidgetExtension.StartRefreshImageIntent);

			var alarm = Assert.Single(phone.Phone.Alarms);
			// The alarm falls on the next whole minute: with before at 10:00:30.500 it fires at
			// 10:01:00.000, 29 500 ms later, within 1 to 62 000 ms and with 0 seconds.
			Assert.InRange(alarm.TriggerAtMillis - before, 1, 62000);
			Assert.Equal(0, alarm.TriggerAtMillis / 1000 % 60);
			// Firing the alarm sends a second image.
			alarm.Operation.Send();
			Assert.Equal(2, Images(phone));

			// Stopping cancels the alarm and the service, and a later insert sends no further
			// image.
			Send(phone, WidgetExtension.StopRefreshImageIntent);
			Assert.Empty(phone.Phone.Alarms);
			Assert.DoesNotContain(phone.Phone.Services, s => s is ExampleService);
			phone.Insert(Aef.Notification.Event.Uri, "sourceId", source, "title", "Later", "publishedTime", Now(), "readStatus", 0);
			Assert.Equal(2, Images(phone));
		}

		[Theory]
		[InlineData(64, 55, 1)]
		[InlineData(10, 55, 0)]
		public void ATouchInsideTheActiveAreaEntersANewLevel(int x, int y, int expected)
		{
			using var phone = new TestPhone(typeof(ExampleService));
			Send(phone, WidgetExtension.StartRefreshImageIntent);
			Send(phone, WidgetExtension.OnTouchIntent, x, y);
			Assert.Equal(expected, phone.Host.Received.Count(i => i.Action == WatchHostReceiver.ActionEnterNewLevel));
		}
	}
}

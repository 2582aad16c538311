/*
 * Tests device lookup and the ExtensionUtils helpers against a TestPhone. TestPhone.Insert adds a
 * row under a content URI and returns a long that later rows use as that row's id. The device
 * tests link display and input rows to device rows through deviceId, and link inputs to key pads
 * through keyPadId, then check that a DeviceInfo picks up only its own rows. The other tests cover
 * text clipping on a canvas, relative time wording, accessory and extension lookups, intent
 * extras, contact data and resource URIs. Each test pairs a matching case with a non-matching one.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using SmartExtensionCS.Aef;
using SmartExtensionCS.Utils;
using SmartExtensionCS.Utils.Registration;
using Xunit;
using Uri = Android.Net.Uri;

namespace Tests
{
	public class DeviceInfoAndUtilsTests
	{
		/// <summary>
		/// Millisecond spans: Minute is 60000 and Hour is 3600000, the unit the times passed to
		/// GetFormattedTime use.
		/// </summary>
		const long Minute = 60 * 1000, Hour = 60 * Minute;

		[Fact]
		public void DevicesLoadOnlyTheirOwnDisplaysInputsAndKeyPads()
		{
			using var phone = new TestPhone();
			// The watch device owns the rows under test, and the other device owns rows that must
			// be filtered out.
			long watch = phone.Insert(Registration.Device.Uri, "model", "watch"), other = phone.Insert(Registration.Device.Uri, "model", "other");
			// This device gets no linked rows at all, so the empty case can be checked below.
			long empty = phone.Insert(Registration.Device.Uri, "model", "empty");
			long display = phone.Insert(Registration.Display.Uri, "deviceId", watch, "width", 128, "height", 96);
			phone.Insert(Registration.Display.Uri, "deviceId", other, "width", 220, "height", 176);
			// The key pad row has no deviceId; inputs reach it only through their keyPadId.
			long keyPad = phone.Insert(Registration.keyPad.Uri, "type", "qwerty");
			long input = phone.Insert(Registration.Input.Uri, "deviceId", watch, "keyPadId", keyPad, "enabled", 1);
			// keyPad + 5 is an id that no key pad row has, so this input must load with a null
			// KeyPad instead of failing. Its enabled value of 0 also shows that disabled inputs
			// are still listed.
			long noPad = phone.Insert(Registration.Input.Uri, "deviceId", watch, "keyPadId", keyPad + 5, "enabled", 0);
			phone.Insert(Registration.Input.Uri, "deviceId", other, "keyPadId", keyPad, "enabled", 1);

			var device = new DeviceInfo(phone.App, "host", watch, 0, 0, false);
			var shown = Assert.Single(device.Displays);
			Assert.Equal((display, 128, 96), (shown.ID, shown.Width, shown.Height));
			// The sequence comparison is ordered, so the inputs must come back in insertion order:
			// input, then noPad.
			Assert.Equal(new[] { input, noPad }, device.Inputs.Select(i => i.ID));
			Assert.Equal((keyPad, "qwerty"), (device.Inputs[0].KeyPad.ID, device.Inputs[0].KeyPad.Type));
			Assert.Null(device.Inputs[1].KeyPad);

			// A device with no linked rows yields empty collections, not nulls.
			var none = new DeviceInfo(phone.App, "host", empty, 0, 0, false);
			Assert.Empty(none.Displays);
			Assert.Empty(none.Inputs);
		}

		[Fact]
		public void SizeEqualsMatchesOnlyBothDimensions()
		{
			// SizeEquals must require both dimensions to match; a match on the width alone or the
			// height alone is false.
			var display = new DisplayInfo(1, 128, 96, 0, 0, 0, false, false);
			Assert.True(display.SizeEquals(128, 96));
			Assert.False(display.SizeEquals(128, 128));
			Assert.False(display.SizeEquals(96, 96));
		}

		[Fact]
		public void DrawTextCutsWhatDoesNotFitWithoutChangingThePaint()
		{
			var bitmap = Bitmap.CreateBitmap(200, 50, Bitmap.Config.Argb8888);
			var paint = new TextPaint { TextSize = 20, Color = Color.White };
			// With a limit of 100, "Hello" is kept whole, while "Hello world!" is cut to "Hello
			// worl", as the Drawn list shows in drawing order.
			ExtensionUtils.DrawText(new Canvas(bitmap), "Hello", 0, 20, paint, 100);
			ExtensionUtils.DrawText(new Canvas(bitmap), "Hello world!", 0, 20, paint, 100);

			Assert.Equal(new object[] { "Hello", "Hello worl" }, bitmap.Drawn);
			// The paint passed in must come back as given: no shader, size 20, white, and Left
			// alignment.
			Assert.Null(paint.Shader);
			Assert.Equal((20f, Color.White, Paint.Align.Left), (paint.TextSize, paint.Color, paint.TextAlign));
		}

		[Fact]
		public void FormattedTimeIsWordedRelativeToNow()
		{
			long now = Java.Lang.JavaSystem.CurrentTimeMillis();
			var local = DateTime.Now;
			// The minute and hour checks run only between 02:00 and 23:00 local time, so that two
			// hours back and about six minutes ahead both fall on today's date.
			if (local.Hour >= 2 && local.Hour < 23)
			{
				Assert.Equal("5 min. ago", ExtensionUtils.GetFormattedTime(now - 5 * Minute));
				Assert.Equal("2 hr. ago", ExtensionUtils.GetFormattedTime(now - 2 * Hour));
				// Half a minute past five minutes ahead, plus the added minute.
				Assert.Equal("In 6 min.", ExtensionUtils.GetFormattedTime(now + 5 * Minute + 30000));
			}
			// Late yesterday reads in days, however few hours ago it was.
			long lateYesterday = new DateTimeOffset(DateTime.Today.AddMinutes(-1)).ToUnixTimeMilliseconds();
			// At 00:05, for example, lateYesterday is only six minutes back, and it must still
			// read "Yesterday".
			Assert.Equal("Yesterday", ExtensionUtils.GetFormattedTime(lateYesterday));
			// Forty-eight hours back falls two local dates earlier, so it reads "2 days ago".
			Assert.Equal("2 days ago", ExtensionUtils.GetFormattedTime(now - 48 * Hour));
		}

		[Fact]
		public void AccessoriesAreConnectedOnlyWithAConnectedDeviceRow()
		{
			using var phone = new TestPhone();
			// A device row with accessory_connected set to 0 does not count as connected.
			phone.Insert(Registration.Device.Uri, "accessory_connected", 0);
			Assert.False(ExtensionUtils.AreAnyAccessoriesConnected(phone.App));
			// One row with the value 1 is enough to make the answer true, even next to a row with
			// 0.
			phone.Insert(Registration.Device.Uri, "accessory_connected", 1);
			Assert.True(ExtensionUtils.AreAnyAccessoriesConnected(phone.App));
		}

		[Fact]
		public void ExtensionIdIsThisPackagesRowElseInvalid()
		{
			using var phone = new TestPhone();
			// A row of another package is ignored, so InvalidId comes back.
			phone.Insert(Registration.Extension.Uri, "packageName", "com.example.other");
			Assert.Equal(ExtensionUtils.InvalidId, ExtensionUtils.GetExtensionId(phone.App));
			// Once a row for the app's own PackageName exists, that row's id is returned.
			long id = phone.Insert(Registration.Extension.Uri, "packageName", phone.App.PackageName);
			Assert.Equal(id, ExtensionUtils.GetExtensionId(phone.App));
		}

		[Fact]
		public void HistoryAndActionsAreSupportedWithoutAnIntentOrWithTheirOwnExtra()
		{
			// A null intent counts as supporting both history and actions.
			Assert.True(ExtensionUtils.SupportsHistory(null));
			Assert.True(ExtensionUtils.SupportsActions(null));
			var history = new Intent().PutExtra(Registration.Intents.ExtraAccessorySupportsHistory, true);
			var actions = new Intent().PutExtra(Registration.Intents.ExtraAccessorySupportsAction, true);
			// Each extra answers only its own question: the history extra alone reports actions as
			// unsupported, and the actions extra alone does the reverse.
			Assert.Equal((true, false), (ExtensionUtils.SupportsHistory(history), ExtensionUtils.SupportsActions(history)));
			Assert.Equal((false, true), (ExtensionUtils.SupportsHistory(actions), ExtensionUtils.SupportsActions(actions)));
		}

		[Fact]
		public void ContactNameAndPhotoComeFromTheContactsProvider()
		{
			using var phone = new TestPhone();
			var values = new ContentValues();
			values.Put("display_name", "Alice");
			// A PNG's signature and IHDR header: 30 x 20.
			values.Put("photo", new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 30, 0, 0, 0, 20 });
			// Insert returns the new contact's URI. Its last path segment plus one is an id that
			// no contact has, which serves as the absent case.
			Uri alice = phone.App.ContentResolver.Insert(Uri.Parse("content://com.android.contacts/contacts"), values);
			Uri absent = Uri.Parse("content://com.android.contacts/contacts/" + (long.Parse(alice.LastPathSegment) + 1));

			Assert.Equal("Alice", ExtensionUtils.GetContactName(phone.App, alice));
			// The width of 30 comes from the header in the stored blob, so the photo must reach
			// the bitmap decoder intact.
			Assert.Equal(30, ExtensionUtils.GetContactPhoto(phone.App, alice).Width);
			// For a missing contact, both lookups return null rather than throwing.
			Assert.Null(ExtensionUtils.GetContactName(phone.App, absent));
			Assert.Null(ExtensionUtils.GetContactPhoto(phone.App, absent));
		}

		[Fact]
		public void ResourceUrisNameTheAppsDrawables()
		{
			using var phone = new TestPhone();
			string icon = ExtensionUtils.GetUriString(phone.App, SmartWatchK9MailNotifierLite.Resource.Drawable.Icon);
			Assert.Equal("android.resource://jp.android.zentano.SmartWatchK9MailNotifierLite/2130837507", icon);
			// A null context throws ArgumentNullException instead of producing a URI.
			Assert.Throws<ArgumentNullException>(() => ExtensionUtils.GetUriString(null, 1));

			// A URI built by GetUriString decodes back to a bitmap 48 pixels high.
			Assert.Equal(48, ExtensionUtils.GetBitmapFromUri(phone.App, icon).Height);
			// An appended digit names an id with no resource, and that gives null, as a null
			// string does.
			Assert.Null(ExtensionUtils.GetBitmapFromUri(phone.App, icon + "9"));
			Assert.Null(ExtensionUtils.GetBitmapFromUri(phone.App, null));
		}
	}
}

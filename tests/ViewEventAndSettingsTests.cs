/*
 * Drives the app with broadcasts and its settings screen and checks the visible effects: started
 * activities, rows left in the event table, dialogs and toasts. Each test builds its own
 * TestPhone, inserting events through the content resolver and reading them back with Rows.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Preferences;
using Xunit;
using Aef = SmartExtensionCS.Aef;

namespace Tests
{
	public class ViewEventAndSettingsTests
	{
		/// <summary>
		/// The store page that both the first view-event action and the settings entry must open.
		/// </summary>
		const string NormalVersion = "market://details?id=jp.android.zentano.SmartWatchK9MailNotifier";

		[Fact]
		public void TheFirstEventActionOpensTheNormalVersionsStorePageAndAnotherOpensNothing()
		{
			using var phone = new TestPhone();

			// A view event with any action other than action_1 must start nothing.
			phone.Broadcast(Aef.Notification.Intents.ViewEventIntent, null, "action", "action_2");
			Assert.Empty(phone.Phone.StartedActivities);

			phone.Broadcast(Aef.Notification.Intents.ViewEventIntent, null, "action", "action_1");
			var store = Assert.Single(phone.Phone.StartedActivities);
			Assert.Equal(Intent.ActionView, store.Action);
			Assert.Equal(NormalVersion, store.Data.ToString());
			// Masking the flags lets other flags be set freely while still requiring NewTask,
			// which Android needs when an activity is started from outside an activity.
			Assert.Equal(ActivityFlags.NewTask, store.Flags & ActivityFlags.NewTask);
		}

		[Fact]
		public void ARefreshRequestDeletesTheEventsReadOnTheWatch()
		{
			using var phone = new TestPhone();
			// Of the two events, only the one with readStatus 1 should be removed by the refresh
			// request.
			phone.Insert(Aef.Notification.Event.Uri, "sourceId", 1, "message", "read", "readStatus", 1);
			phone.Insert(Aef.Notification.Event.Uri, "sourceId", 1, "message", "unread", "readStatus", 0);

			phone.Broadcast(Aef.Notification.Intents.RefreshRequestIntent);

			Assert.Equal("unread", Assert.Single(phone.Rows(Aef.Notification.Event.Uri))["message"]);
		}

		static PreferenceActivity StartSettings(TestPhone phone)
		{
			phone.Phone.StartActivity(new Intent { ComponentName = "jp.android.zentano.SmartWatchK9MailNotifierLite.SWPreferenceActivity" });
			// The activity just started is the last one in the list.
			return (PreferenceActivity)phone.Phone.Activities.Last();
		}

		[Fact]
		public void TheSettingsScreenOpensTheStorePageAndDeletesAllEventsOnYes()
		{
			using var phone = new TestPhone();
			phone.Insert(Aef.Notification.Event.Uri, "sourceId", 1, "message", "one", "readStatus", 0);
			var settings = StartSettings(phone);

			settings.FindPreference("get_normal_version").PerformClick();
			Assert.Equal(NormalVersion, Assert.Single(phone.Phone.StartedActivities).Data.ToString());

			settings.FindPreference("delete_events").PerformClick();
			var dialog = Assert.Single(phone.Phone.Dialogs);
			Assert.Equal("Confirm", dialog.Title);
			Assert.Equal("Delete all events from the watch?", dialog.Message);
			// Clicking yes deletes every event and shows a single success toast.
			dialog.Click(true);
			Assert.Empty(phone.Rows(Aef.Notification.Event.Uri));
			Assert.Equal(new[] { "The events were deleted." }, phone.Phone.Toasts);
		}

		[Fact]
		public void NoDeletesNothingAndAFailedDeleteSaysSo()
		{
			using var phone = new TestPhone();
			phone.Insert(Aef.Notification.Event.Uri, "sourceId", 1, "message", "one", "readStatus", 0);
			StartSettings(phone).FindPreference("delete_events").PerformClick();
			// Clicking no closes the dialog, leaves the row and shows no toast.
			phone.Phone.Dialogs.Last().Click(false);
			Assert.Empty(phone.Phone.Dialogs);
			Assert.Single(phone.Rows(Aef.Notification.Event.Uri));
			Assert.Empty(phone.Phone.Toasts);

			// On a phone without the watch host, confirming the delete fails and the failure toast
			// appears instead.
			using var noHost = new TestPhone(withHost: false);
			StartSettings(noHost).FindPreference("delete_events").PerformClick();
			noHost.Phone.Dialogs.Last().Click(true);
			Assert.Equal(new[] { "Failed to delete the events." }, noHost.Phone.Toasts);
		}
	}
}

/*
 * Forwards the locale change and the watch host's registration, connection, view-detail and
 * refresh broadcasts to SWNotificationService, so all of them are handled in one place.
 */
using System;
using Android.App;
using Android.Content;
using SmartWatchK9MailNotifierLite.Logger;

namespace SmartWatchK9MailNotifierLite.SmartExtension
{
	[BroadcastReceiver()]
	[IntentFilter ( new string[] {
		// SW SDK
		"android.intent.action.LOCALE_CHANGED" ,
		"com.sonyericsson.extras.liveware.aef.registration.EXTENSION_REGISTER_REQUEST" ,
		"com.sonyericsson.extras.liveware.aef.registration.ACCESSORY_CONNECTION" ,
		"com.sonyericsson.extras.liveware.aef.notification.VIEW_EVENT_DETAIL",
		"com.sonyericsson.extras.liveware.aef.notification.REFRESH_REQUEST",
	})]
	public class SwBroadcastReceiverLite : BroadcastReceiver
	{

		public override void OnReceive (Context context, Intent intent)
		{
			// A null context or intent is logged and the broadcast is dropped.
			if (context == null) {
				AppLog.Error ("SW OnReceive() : context == null");
				return;
			}
			if (intent == null) {
				AppLog.Error ("SW OnReceive() : intent == null");
				return;
			}

			// type: com.sonyericsson.extras.liveware.aef.notification.VIEW_EVENT_DETAIL
			AppLog.Verbose ("SW OnReceive(), intent.Action: " + intent.Action);
			// Extension serviceにイベントを渡す。
			try {
				// SetClass makes the intent explicit but keeps its action and extras, which the
				// service's handlers read.
				intent.SetClass (context, typeof(SWNotificationService));
				context.StartService (intent);
			} catch (Exception ex) {
				AppLog.Error("SW OnReceive() : Failed to start servie", ex);
			}
		}
	}
}

/*
 * Forwards each mail-client broadcast that passes its filter to the notification service. Only the
 * target class changes, so the service's start-command handler sees the original action and
 * extras.
 */
using System;
using Android.App;
using Android.Content;
using Android.Preferences;
using SmartWatchK9MailNotifierLite.Logger;
using SmartWatchK9MailNotifierLite.SmartExtension;

namespace SmartWatchK9MailNotifierLite.K9MailReceiver
{
	/// <summary>
	/// DataScheme limits the filter to intents whose data URI uses the email scheme, so broadcasts
	/// without such data never arrive here.
	/// </summary>
	[BroadcastReceiver()]
	[IntentFilter(new string[]{K9Intents.ActionEmailReceived, K9Intents.ActionEmailDeleted},
		DataScheme="email")]
	public class K9MailBroadcastReceiver : BroadcastReceiver
	{
		public override void OnReceive (Context context, Intent intent)
		{
			if (context == null) {
				AppLog.Error ("K9 OnReceive() : context == null");
				return;
			}
			if (intent == null) {
				AppLog.Error ("K9 OnReceive() : intent == null");
				return;
			}
			AppLog.Verbose ("K9 OnReceive(), intent.Action: " + intent.Action);
			
			// Extension serviceにイベントを渡す。
			try {
				intent.SetClass (context, typeof(SWNotificationService));
				context.StartService (intent);
			} catch (Exception ex) {
				AppLog.Error ("K9 OnReceive() : Failed to start servie", ex);
			}
		}
	}
}

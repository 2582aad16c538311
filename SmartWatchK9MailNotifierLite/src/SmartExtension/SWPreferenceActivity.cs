/*
 * Settings screen that loads the preference layout and wires two click handlers. One opens the
 * store page of the normal version. The other asks for confirmation, then runs a background worker
 * that calls DeleteAllEvents and shows a success or failure toast. The registered Java name must
 * equal the configuration-activity string that SWRegistrationInformation sends to the host.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Util;
using SmartExtensionCS.Utils.Notification;
using SmartWatchK9MailNotifierLite.Logger;

namespace SmartWatchK9MailNotifierLite.SmartExtension
{
	[Activity(MainLauncher = false, Icon = "@drawable/icon")]
	[IntentFilter(new string[] { "android.intent.action.MAIN" })]
	[Register("jp.android.zentano.SmartWatchK9MailNotifierLite.SWPreferenceActivity")]
	public class SWPreferenceActivity : PreferenceActivity
	{
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			
			// This must run before FindPreference, because the preferences looked up below come
			// from this layout.
			AddPreferencesFromResource (Resource.Xml.preferences);
			
			// 通常版への誘導用Prefernceの登録
			try{
				// The keys come from string resources and must match the keys in the layout. A
				// missing preference only produces a warning, and each handler sits in its own
				// try, so one failure still leaves the other wired.
				var pref = FindPreference (GetText (Resource.String.PreferenceKey_GetNormalVersion));
				if (pref != null) {
					pref.PreferenceClick += new EventHandler<Preference.PreferenceClickEventArgs> (pref_GetNormal_Click);
				} else {
					AppLog.Warn ("Failed to find GetNormalVersion Preferene.");
				}
			} catch (System.Exception ex) {
				AppLog.Error ("Failed to configure Preference GetNormalversion.", ex);
			}
			
			// 削除用Preferenceの登録
			try {
				var pref = FindPreference (GetText (Resource.String.PreferenceKey_DeleteEvents));
				if (pref != null) {
					pref.PreferenceClick += new EventHandler<Preference.PreferenceClickEventArgs> (pref_DeleteEvents_Click);
				} else {
					AppLog.Warn ("Failed to find DeleteEvents Preferene.");
				}
			} catch (System.Exception ex) {
				AppLog.Error ("Failed to configure Preference_DeleteEvents.", ex);
			}
		}
		
		#region Deal with Preference Event
		
		private void pref_GetNormal_Click (object sender, Preference.PreferenceClickEventArgs e)
		{
			try {
				// No NewTask flag is needed because this starts from an activity. If nothing can
				// handle the URI, StartActivity throws and the error is logged.
				var uri = Android.Net.Uri.Parse ("market://details?id=jp.android.zentano.SmartWatchK9MailNotifier");
				var intent = new Intent (Intent.ActionView, uri);
				this.StartActivity (intent);
			} catch (System.Exception ex) {
				AppLog.Error ("Failed to Open Android Market.", ex);
			}
		}
		
		void pref_DeleteEvents_Click (object sender, Preference.PreferenceClickEventArgs e)
		{
			var builder = new  AlertDialog.Builder (this);
			builder.SetMessage(GetString(Resource.String.AskDialog_DeleteEvents));
			builder.SetTitle(GetString(Resource.String.OkCancelAsker_DefaultTitle));
			builder.SetIcon(Android.Resource.Drawable.IcDialogAlert);
			// Yes starts a new worker bound to this activity; No cancels the dialog.
			builder.SetPositiveButton(Android.Resource.String.Yes, (s, dce) => {
				// 現在のイベントを全て削除する
				var task = new DeleteEventsAsyncWorker(this);
				task.Execute();
			});
			
			builder.SetNegativeButton(Android.Resource.String.No, (s, dcae) => {
				// The sender is cast with as, so a sender that is not an AlertDialog is ignored.
				var dlg = s as AlertDialog;
				if(dlg != null) 
				{
					dlg.Cancel();
				}
			});
			
			var dialog = builder.Create ();
			dialog.Show ();
		}
		
		
		#endregion
		
		class DeleteEventsAsyncWorker : AsyncTask<Java.Lang.Object, Java.Lang.Object, int>
		{
			public Context Context { get; set; }
			
			public DeleteEventsAsyncWorker (Context context)
			{
				if (context == null) {
					throw new ArgumentNullException ("context");
				}
				this.Context = context;
			}
			
			protected override Java.Lang.Object DoInBackground (params Java.Lang.Object[] native_parms)
			{
				// 現在のイベントを全て削除する
				return NotificationUtil.DeleteAllEvents (Context);
			}
			
			// バックグラウンドタスクを実行するために必要なオーバーライド
			protected override int RunInBackground (params Java.Lang.Object[] @params)
			{
				return 0;
			}
			
			/// <summary>
			/// This runs on the UI thread after the background work, so showing a toast here is
			/// allowed. A result equal to InvalidID means failure; any other value means success.
			/// </summary>
			protected override void OnPostExecute (int result)
			{
				if (result == NotificationUtil.InvalidID) {
					Android.Widget.Toast.MakeText (Context, Resource.String.ResultFailed_DelevetEvents, Android.Widget.ToastLength.Short).Show ();
				} else {
					Android.Widget.Toast.MakeText (Context, Resource.String.ResultSucceeded_DeleteEvents, Android.Widget.ToastLength.Short).Show ();
				}
			}
		}
	}
}

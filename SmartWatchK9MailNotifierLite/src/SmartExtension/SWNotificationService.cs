/*
 * Android service to which both broadcast receivers redirect their intents. OnStartCommand hands a
 * mail-received intent to SWMailEventSender and a show-message intent's title and body to
 * SWMessageSender, then passes every intent to the base class. Registration data comes from
 * SWRegistrationInformation. After a successful registration an update message is shown once per
 * installed version code, tracked in the default shared preferences. A refresh request deletes
 * events that have already been read, and the first view-event action opens a store page.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Java.Util;
using static SmartExtensionCS.Aef.Notification;
using SmartExtensionCS.Utils;
using SmartExtensionCS.Utils.Constants;
using SmartExtensionCS.Utils.Notification;
using SmartExtensionCS.Utils.Registration;
using SmartWatchK9MailNotifierLite.K9MailReceiver;
using SmartWatchK9MailNotifierLite.Logger;
using Aef = SmartExtensionCS.Aef;

namespace SmartWatchK9MailNotifierLite.SmartExtension
{
	[Service(Icon = "@drawable/icon")]
	public class SWNotificationService : ExtensionService
	{
		#region Public Const
		
		// INFO: applicationIdのように全パッケージ間でIdが衝突していないかチェックが必要。
		// ExtensionSpeceficId：拡張機能の識別IDは拡張機能実装側で固有のIDを指定し管理既存
		public const string ExtensionSpecificId = "EXTENSION_SPECIFICID_JP_ANDROID_ZENTANO_SMARTWATCHK9MAILNOTIFIER_LITE";
		// ExtensionKey：拡張機能の実態キー
		public const string ExtensionKey = "jp.android.zentano.smartwatchk9mailnotificater_lite.key";
		#endregion
		
		#region Public
		
		/// <summary>
		/// A missing title or body extra arrives as null and is handed to SWMessageSender as it is.
		/// </summary>
		public class Intents{
			public const string ActionShowMessage = "jp.android.zentano.smartwatchk9mailntifier.intents.showmessage";
			public const string ExtraShowMessageTitle = "title";
			public const string ExtraShowMessageBody = "body";
		}
		
		public bool ShowSendDate {get;set;}

		public static readonly bool IsLiteVersion = true;
		#endregion

		#region Constructor
		
		/// <summary>
		/// The base gets the same ExtensionKey constant that SWRegistrationInformation registers,
		/// so the two always agree.
		/// </summary>
		public SWNotificationService ()
			:base(SWNotificationService.ExtensionKey)
		{
			ShowSendDate = false;
		}

		#endregion

		#region Service Method
		private Handler handler_;

		public override void OnCreate ()
		{
			base.OnCreate ();
			AppLog.Verbose ("OnCreate() : SWNotificationService Created");
			handler_ = new Handler ();
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();
			AppLog.Verbose ("OnDestroy() : SWNotificationService Destroyd");
		}
		
		/// <summary>
		/// The base handling runs before the read events are removed.
		/// </summary>
		protected override void OnRefreshRequest ()
		{
			base.OnRefreshRequest ();
			// SmartWatch上から更新された場合に、SmartWatchから読んだイベントを削除
			DeleteReadEvents();
		}
		
		/// <summary>
		/// A null intent skips both branches but still reaches the base call. Each branch catches
		/// its own exceptions, so a failing sender never blocks the base call. A deleted-mail
		/// intent, or any other action, goes only to the base class.
		/// </summary>
		public override StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId)
		{
			if (intent != null)
			{
				AppLog.Verbose("OnStartCommand() action: " + intent.Action);
				
				// 通知が来た時に呼ばれる。
				if (K9Intents.ActionEmailReceived.Equals(intent.Action))
				{
					// K9MailのReceiverがBroadCastされたらイベント追加処理を行う
					try{
						var task = new SWMailEventSender(this, intent, IsLiteVersion);
						task.Execute();
					}catch (Exception ex){
						AppLog.Error("Failed to Add Event.", ex);
					}
				}
			
				// 通知が来た時に呼ばれる
				if (Intents.ActionShowMessage.Equals (intent.Action))
				{
					try{
						var title = intent.GetStringExtra(Intents.ExtraShowMessageTitle);
						var body = intent.GetStringExtra(Intents.ExtraShowMessageBody);
						var messageSender = new SWMessageSender(this, title, body);
						messageSender.Execute();
					}
					catch (Exception ex)
					{
						AppLog.Error("Failed to Show Message, intent: " + intent.ToString (), ex);
					}
				}
			}
			
			return base.OnStartCommand (intent, flags, startId);
		}
		#endregion
		
		#region ExtensionService
		
		protected override RegistrationInformation GetRegistrationInformation ()
		{
			return new SWRegistrationInformation (this);
		}
		
		/// <summary>
		/// The stored version defaults to 0, so a first registration with version code 5 shows the
		/// message and stores 5, and later registrations with 5 show nothing. If showing the
		/// message throws, nothing is stored and the next successful registration tries again.
		/// </summary>
		public override void OnRegisterRequest (bool success)
		{
			base.OnRegisterRequest (success);
			if (success) {
				try {
					// Update情報
					var sp = PreferenceManager.GetDefaultSharedPreferences (this);
					var currentVersion = this.PackageManager.GetPackageInfo (this.PackageName, Android.Content.PM.PackageInfoFlags.MetaData).VersionCode;
					if ( sp.GetInt(GetString (Resource.String.PreferenceKey_LatestVersion), 0) != currentVersion ) {
						// 現在のバージョンと前回起動時のバージョンが違う時だけupdate情報を表示する
						var sender = new SWMessageSender(this, GetString(Resource.String.MessageUpdateAndAdTitle)
						                                 , GetString (Resource.String.MessageUpdateAndAdBody));
						sender.Execute();
						using(var editor = sp.Edit()) {
							editor.PutInt(GetString (Resource.String.PreferenceKey_LatestVersion), currentVersion);
							editor.Commit();
						}
					}
				} catch (Exception ex) {
					AppLog.Error ("Failed to show Update string", ex);
				}
			}

			// 接続が確立されたことを確認する必要のある処理を記述
			AppLog.Verbose ("OnRegisterRequest()"); 
		}
		
		protected override bool ShouldKeepRunningWhenConnected {
			get {
				return false;
			}
		}

		/// <summary>
		/// Only ExtensionAction1 is handled; other actions are just logged. NewTask is required
		/// because the activity is started from a service context.
		/// </summary>
		protected override void OnViewEvent (Intent intent)
		{
			var action = intent.GetStringExtra (Aef.Notification.Intents.ExtraActoin);
			AppLog.Verbose (string.Format ("OnViewEvent(), action: {0}", action));
			if (Aef.Notification.Intents.ExtensionAction1.Equals (action)) {
				try {
					var uri = Android.Net.Uri.Parse (GetString (Resource.String.NormalVersionMarketUri));
					var marketIntent = new Intent (Intent.ActionView, uri);
					marketIntent.SetFlags (ActivityFlags.NewTask);
					this.StartActivity (marketIntent);
				} catch (Exception ex) {
					AppLog.Error ("Failed to Open Android Market.", ex);
				}
			}
		}
		#endregion

		#region some methods
		
		private void DeleteEvent (int eventId)
		{
			try {
				// For eventId 42 the selection reads "<id column> = 42". Errors are logged, not
				// thrown.
				var eventSelection = string.Format ("{0} = {1}", Aef.Notification.EventColumns.Id, eventId);
				NotificationUtil.DeleteEvents (this, eventSelection, null);
			} catch (Exception ex) {
				AppLog.Error ("Failed to delete Event.", ex);
			}
		}
		
		private void DeleteReadEvents ()
		{
			try {
				// Compares the read status column to 1, so unread events stay.
				string eventSelection = string.Format ("{0} = {1}", 
					Aef.Notification.EventColumns.EventReadStatus,
					1);
				NotificationUtil.DeleteEvents (this, eventSelection, null);
			} catch (Exception ex) {
				AppLog.Error ("Failed to delete Read Event.", ex);
			}
		}
		#endregion
	}
}

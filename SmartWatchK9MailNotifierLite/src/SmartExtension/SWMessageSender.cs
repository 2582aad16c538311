/*
 * Inserts a plain title-and-body notification event into the Aef notification provider on a
 * background task. A static helper instead hands a title and body to SWNotificationService as a
 * show-message intent. The task first looks up the source id for
 * SWNotificationService.ExtensionSpecificId, and if it gets NotificationUtil.InvalidID it logs and
 * inserts nothing.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Util;

using Aef = SmartExtensionCS.Aef;

using SmartWatchK9MailNotifierLite.Logger;
using SmartExtensionCS.Utils.Notification;

namespace SmartWatchK9MailNotifierLite.SmartExtension
{
	/// <summary>
	/// Sends Message to SW2 Extension.
	/// </summary>
	public class SWMessageSender : AsyncTask 
	{
		Context context_;
		/// <summary>
		/// The constructor turns a null title or body into an empty string, so the event row never
		/// gets a null display name or message.
		/// </summary>
		string title_ = "";
		string body_ = "";
		
		public SWMessageSender(Context context, string title, string body) 
		{
			if (context == null) {
				throw new ArgumentNullException("context");
			}
			context_ = context;
			title_ = title ?? "";
			body_ = body ?? "";
		}
		
		protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
		{
			#region Check arguments
			if (context_ == null) {
				throw new InvalidOperationException("context_ == null");
			}
			#endregion
			long sourceId = NotificationUtil.GetSourceId(context_, SWNotificationService.ExtensionSpecificId);
			if (sourceId == NotificationUtil.InvalidID) {
				AppLog.Error("Failed to insert notificaiton data");
				// The task returns true on this path as well, just as after a failed insert, so
				// its result does not tell whether an event was written.
				return true;
			}
			
			try {
				#region Create ContentValues
				string imagePath = null;
				long publishTime = global::Java.Lang.JavaSystem.CurrentTimeMillis();
				ContentValues values = new ContentValues();
				values.Put(Aef.Notification.EventColumns.EventReadStatus, false);
				values.Put(Aef.Notification.EventColumns.DisplayName, title_);
				values.Put(Aef.Notification.EventColumns.Message, body_);
				// 0 marks this event as not personal, unlike mail events from SWMailEventSender.
				values.Put(Aef.Notification.EventColumns.Personal, 0);
				if (imagePath != null)
					values.Put(Aef.Notification.EventColumns.ProfileImageUri, imagePath);
				values.Put(Aef.Notification.EventColumns.PublishedTime, publishTime);
				values.Put(Aef.Notification.EventColumns.SourceId, sourceId);
				AppLog.Verbose("ContentValues: " + values.ToString());

				#endregion

				global::Android.Net.Uri recDataUri = context_.ContentResolver.Insert(Aef.Notification.Event.Uri, values);
				AppLog.Verbose("Insert finished, uri: " + recDataUri.ToString());
			} catch(Exception ex) {
				AppLog.Error("Failed to insert notification event", ex);
			}

			return true;
		}


		/// <summary>
		/// Sends the show message intent.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="title">Title.</param>
		/// <param name="body">Body.</param>
		public static void SendShowMessageIntent(Context context, string title, string body) 
		{
			try {
				// Sends the title and body as a show-message action to SWNotificationService
				// through StartService; any failure only logs.
				Intent intent = new Intent(context, typeof(SWNotificationService));
				// Unlike the constructor, this helper passes title and body through unchanged,
				// null included.
				intent.SetAction(SWNotificationService.Intents.ActionShowMessage);
				intent.PutExtra(SWNotificationService.Intents.ExtraShowMessageTitle, title);
				intent.PutExtra(SWNotificationService.Intents.ExtraShowMessageBody, body);
				context.StartService(intent);
			} catch(Exception ex) {
				AppLog.Error("Failed to start service(SendShowMessageIntent())", ex);
			}
		}
	}
}

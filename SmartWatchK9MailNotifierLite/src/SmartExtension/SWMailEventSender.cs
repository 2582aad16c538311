/*
 * Adds one watch notification event for a newly received mail on a background task. DoInBackground
 * parses the intent with K9MailIntentParser and lets K9MailRetriever fill in the matching message
 * from the provider. AddEvent then turns the result into a row in the Aef notification event
 * table. The constructor only accepts K9Intents.ActionEmailReceived intents, so ParseIntent never
 * sees another action from here.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Util;

using Aef = SmartExtensionCS.Aef;

using SmartWatchK9MailNotifierLite.Logger;
using SmartWatchK9MailNotifierLite.K9MailReceiver;
using SmartExtensionCS.Utils.Notification;

namespace SmartWatchK9MailNotifierLite.SmartExtension
{
	internal class SWMailEventSender : AsyncTask<int, int, bool> 
	{
		Context context_;
		Intent intent_;

		/// <summary>
		/// Handed on to DefaultMailNotificationTextCreator in AddEvent.
		/// </summary>
		bool isLite_ = true;
		
		public SWMailEventSender(Context context, Intent intent, bool isLite) 
		{
			if (context == null) {
				throw new ArgumentNullException("context");
			}
			
			if (intent == null) {
				throw new ArgumentNullException("intent");
			}
			if (!K9Intents.ActionEmailReceived.Equals(intent.Action)) {
				throw new ArgumentOutOfRangeException("intent");
			}

			isLite_ = isLite;
			context_ = context;
			intent_ = intent;
		}
		
		protected override bool RunInBackground(params int[] @params)
		{
			return false;
		}

		protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] native_parms)
		{
			try {
				AppLog.Verbose("Add new MailEvent");
				var mailInfo = K9MailIntentParser.ParseIntent(intent_);

				var retriever = new K9MailRetriever(context_);
				// The parsed info is the starting object, so provider columns overwrite its fields
				// when the message is found, and the intent's values are kept when it is not.
				var emailInfo = retriever.FindMail(mailInfo.Uid, mailInfo); 
				
				AddEvent(emailInfo);
				
				// True is returned whenever AddEvent returns, even after it gave up on a missing
				// source id or logged a failed insert. Only an exception escaping parsing, lookup
				// or AddEvent gives false.
				return true;
				
			} catch(Exception ex) {
				AppLog.Error("Failed to Add Event.", ex);
				return false;
			}
		}
		
		/// <summary>
		/// Adds the event.
		/// </summary>
		/// <param name="mail">Mail info.</param>
		public void AddEvent(MailInformation mail)
		{
			#region Check argument
			if (context_ == null) {
				throw new InvalidOperationException("context_ == null");
			}
			if (intent_ == null) {
				throw new InvalidOperationException("intent_ == null");
			}
			if (mail == null) {
				throw new ArgumentNullException("mail");
			}
			#endregion
			
			// The event row needs the source id registered for this extension, so without it
			// nothing is inserted.
			long sourceId = NotificationUtil.GetSourceId(context_, SWNotificationService.ExtensionSpecificId);
			if (sourceId == NotificationUtil.InvalidID) {
				AppLog.Error("Failed to insert notificaiton data");
				return;
			}
			
			try {
				#region Create ContentValues
				IMailNotificationTextCreator creator = new DefaultMailNotificationTextCreator(context_, isLite_);
				creator.Create(mail);
				string imageUri = creator.ImageUri;
				string message = creator.Message ?? "Email received";
				string title = creator.Title ?? "Email received";
				// The event is stamped with the current time in milliseconds, not with the mail's
				// send date.
				long publishedTime = global::Java.Lang.JavaSystem.CurrentTimeMillis();

				ContentValues values = new ContentValues();
				values.Put(Aef.Notification.EventColumns.EventReadStatus, false);
				values.Put(Aef.Notification.EventColumns.DisplayName, title);
				values.Put(Aef.Notification.EventColumns.Message, message);
				// Mail events are marked personal with 1, while SWMessageSender writes 0.
				values.Put(Aef.Notification.EventColumns.Personal, 1);
				if (imageUri != null)
					values.Put(Aef.Notification.EventColumns.ProfileImageUri, imageUri);  // the image of Sender.
				values.Put(Aef.Notification.EventColumns.PublishedTime, publishedTime);
				values.Put(Aef.Notification.EventColumns.SourceId, sourceId);
				#endregion

				AppLog.Verbose("MailInfo :" + mail.ToString());
				AppLog.Verbose("ContentValues: " + values.ToString());

				global::Android.Net.Uri recDataUri = context_.ContentResolver.Insert(Aef.Notification.Event.Uri, values);
				AppLog.Verbose("Insert finished, uri: " + recDataUri.ToString());
			} catch(Exception ex) {
				AppLog.Error("Failed to insert notification event", ex);
			}
			
		}
	}
}

/*
 * Describes the extension to the watch host when it registers: the API levels it needs, the
 * extension-wide values and one notification source. Each property builds a fresh ContentValues on
 * every read, resolving icons to URI strings and texts from string resources through the given
 * context. The extension key and source id come from SWNotificationService constants. The
 * configuration activity name must match the Register name of SWPreferenceActivity.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using static SmartExtensionCS.Aef.Notification;
using SmartExtensionCS.Utils;
using SmartExtensionCS.Utils.Constants;
using SmartExtensionCS.Utils.Registration;
using SmartWatchK9MailNotifierLite.Logger;
using Aef = SmartExtensionCS.Aef;

namespace SmartWatchK9MailNotifierLite.SmartExtension
{
	public class SWRegistrationInformation : RegistrationInformation
	{
		private Context Context {get;set;}
		
		/// <summary>
		/// A null context is rejected here because every later lookup goes through it.
		/// </summary>
		public SWRegistrationInformation (Context context)
		{
			if (context == null) {
				throw new ArgumentNullException ("context");
			}
			this.Context = context;
		}
	
		/// <summary>
		/// Only the notification API is requested, at level 1; control, sensor and widget return 0.
		/// </summary>
		public override int RequiredControlApiVersion {
			get {
				return 0;
			}
		}
	
		public override int RequiredNotificationApiVersion {
			get {
				return 1;
			}
		}
	
		public override int RequiredSensorApiVersion {
			get {
				return 0;
			}
		}
	
		public override int RequiredWidgetApiVersion {
			get {
				return 0;
			}
		}

		/// <summary>
		/// A new set of values is built on each access. NotificationApiVersion reuses
		/// RequiredNotificationApiVersion, so the two cannot differ.
		/// </summary>
		public override ContentValues ExtensionRegistrationConfiguration {
			get {
				var iconExtension = ExtensionUtils.GetUriString (Context, Resource.Drawable.icon_extension);
				var iconHostApp = ExtensionUtils.GetUriString (Context, Resource.Drawable.Icon);
				
				var configurationText = Context.GetString (Resource.String.PreferenceTitle);
				var extensionName = Context.GetString (Resource.String.ExtensionName);
				
				var configurationActivity = "jp.android.zentano.SmartWatchK9MailNotifierLite.SWPreferenceActivity";
				
				var rc = new ContentValues ();
				rc.Put (Aef.Registration.ExtensionColumns.ConfigurationActivity, configurationActivity);
				rc.Put (Aef.Registration.ExtensionColumns.ConfigurationText, configurationText);
				rc.Put (Aef.Registration.ExtensionColumns.ExtensionIconUri, iconExtension);					// Image Resouce
				rc.Put (Aef.Registration.ExtensionColumns.ExtensionKey, SWNotificationService.ExtensionKey);
				rc.Put (Aef.Registration.ExtensionColumns.HostAppIconUri, iconHostApp);						// Image Resource
				rc.Put (Aef.Registration.ExtensionColumns.Name, extensionName);		
				rc.Put (Aef.Registration.ExtensionColumns.NotificationApiVersion, RequiredNotificationApiVersion);	// ApiVersion, Max3
				rc.Put (Aef.Registration.ExtensionColumns.PackageName, Context.PackageName);
				return rc;
			}
		}
		
		/// <summary>
		/// Exactly one source is registered, identified by the service's ExtensionSpecificId.
		/// </summary>
		public override ContentValues[] SourceRegistrationConfigurations {
			get {
				var rcs = new List<ContentValues> ();
				rcs.Add (GetSourceRegistrationConfiguration (SWNotificationService.ExtensionSpecificId));
				return rcs.ToArray ();
			}
		}

		/// <summary>
		/// The resource lookups sit outside the try, so a missing resource throws to the caller. A
		/// failure inside the try is logged and rc is returned as it stands: null if construction
		/// failed, partly filled if a Put failed. UpdateTime is the wall-clock milliseconds at the
		/// moment of the call.
		/// </summary>
		public ContentValues GetSourceRegistrationConfiguration (string extensionSpecificId)
		{
			ContentValues rc = null;
			
			var iconUri1 = ExtensionUtils.GetUriString (Context, Resource.Drawable.icn_30x30_message_notification);
			var iconUri2 = ExtensionUtils.GetUriString (Context, Resource.Drawable.icn_18x18_message_notification);
			var iconUriBlackWhite = ExtensionUtils.GetUriString (Context, Resource.Drawable.icn_18x18_black_white_message_notification);
			var actionEventRemove = Context.GetString (Resource.String.ActionEventRemove);
			var actionEventOpen = Context.GetString (Resource.String.ActionEventOpen);
			var actionEventReply = Context.GetString (Resource.String.ActionEventReply);
			var sourceName = Context.GetString (Resource.String.ExtensionSourceName);
			var ttsText = Context.GetString (Resource.String.TextToSpeech);
			var updateTime = Java.Lang.JavaSystem.CurrentTimeMillis ();
			
			#region ContentValue Configuration
			
			try {
				rc = new ContentValues ();
				
				// Only the first action slot is filled, and it carries the remove label.
				rc.Put (Aef.Notification.SourceColumns.Action1, actionEventRemove);
				rc.Put (Aef.Notification.SourceColumns.IconUri1, iconUri1);
				rc.Put (Aef.Notification.SourceColumns.IconUri2, iconUri2);
				rc.Put (Aef.Notification.SourceColumns.IconUriBlackwhite, iconUriBlackWhite);
				rc.Put (Aef.Notification.SourceColumns.UpdateTime, updateTime);
				rc.Put (Aef.Notification.SourceColumns.Name, sourceName);
				rc.Put (Aef.Notification.SourceColumns.ExtensionSpecificId, extensionSpecificId);
				rc.Put (Aef.Notification.SourceColumns.PackageName, Context.PackageName);
				rc.Put (Aef.Notification.SourceColumns.TextToSpeech, ttsText);
				rc.Put (Aef.Notification.SourceColumns.Enabled, true);
				#endregion
				
			} catch (Exception ex) {
				AppLog.Error ("An error occured while createing ContentValue.", ex);
			}
			return rc;
		}
	}
}

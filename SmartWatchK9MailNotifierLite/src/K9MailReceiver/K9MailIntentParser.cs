/*
 * Turns a K-9 mail-received intent into a MailInformation. It checks the action, reads the account
 * number and uid from the intent's own URI, and copies account, folder, send date, addresses,
 * subject and the from-self flag from its extras. Each field is read in its own try block, so a
 * failure only logs a warning and leaves that field at its default while the rest are still
 * filled.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Net;

using Java.Util;

using SmartWatchK9MailNotifierLite.Logger;

namespace SmartWatchK9MailNotifierLite.K9MailReceiver
{
	/// <summary>
	/// Parser of K9MailIntent.
	/// </summary>
	public class K9MailIntentParser
	{
		/// <summary>
		/// Parses the intent.
		/// </summary>
		/// <returns>The intent.</returns>
		/// <param name="intent">Intent.</param>
		public static MailInformation ParseIntent(Intent intent)
		{
			// Any other action is rejected before any field is read.
			if (intent.Action != K9Intents.ActionEmailReceived) {
				throw new ArgumentOutOfRangeException("intent");
			}
				
			MailInformation info = new MailInformation();
			try {
				string uriString = intent.ToURI();
				global::Android.Net.Uri uri = global::Android.Net.Uri.Parse(uriString);
				info.Uri = uri;
				// If the first path segment is not a number, TryParse leaves 0, so the account
				// number falls back to 0 without aborting the block.
				int accountNo = 0;
				int.TryParse(uri.PathSegments[0], out accountNo);
				info.AccountNumber = accountNo;
				// A bad or missing third segment throws here, but Uri and AccountNumber are
				// already set and stay set.
				info.Uid = int.Parse(uri.PathSegments[2], System.Globalization.NumberStyles.Any);
				
			} catch(Exception ex) {
				AppLog.Warn("Failed to get mail-receive data.", ex);
			}
			
			try {
				info.Account = intent.GetStringExtra(K9Intents.ExtraAccount);
			} catch(Exception ex) {
				AppLog.Warn("Failed to get mail-receive data.", ex);
			}
			
			try {
				info.Folder = intent.GetStringExtra(K9Intents.ExtraFolder);
			} catch(Exception ex) {
				AppLog.Warn("Failed to get mail-receive data.", ex);
			}
			
			try {
				Java.Util.Date sendDate = intent.GetSerializableExtra(K9Intents.ExtraSendDate) as Java.Util.Date;
				if (sendDate == null) {
					AppLog.Warn("Failed to retrieve SEND_DATE");
				} else {
					// Java's Date counts Year from 1900 and Month from 0, which is why 1900 and 1
					// are added here, so Month 11 becomes 12. Date is the day of the month, and
					// milliseconds are dropped.
					info.SendDate = new DateTime(sendDate.Year + 1900, sendDate.Month + 1, sendDate.Date, sendDate.Hours, sendDate.Minutes, sendDate.Seconds);
				}
			} catch(Exception ex) {
				AppLog.Warn("Failed to convert to DateTime from Java.Util.Date.", ex);
			}
			
			try {
				info.Sender = intent.GetStringExtra(K9Intents.ExtraFrom);
			} catch(Exception ex) {
				AppLog.Warn("Failed to get mail-receive data.", ex);
			}

			try {
				info.To = intent.GetStringExtra(K9Intents.ExtraTo);
			} catch(Exception ex) {
				AppLog.Warn("Failed to get mail-receive data.", ex);
			}

			try {
				info.Cc = intent.GetStringExtra(K9Intents.ExtraCc);
			} catch(Exception ex) {
				AppLog.Warn("Failed to get mail-receive data.", ex);
			}

			try {
				info.Bcc = intent.GetStringExtra(K9Intents.ExtraBcc);
			} catch(Exception ex) {
				AppLog.Warn("Failed to get mail-receive data.", ex);
			}


			try {
				info.Subject = intent.GetStringExtra(K9Intents.ExtraSubject);
			} catch(Exception ex) {
				AppLog.Warn("Failed to get mail-receive data.", ex);
			}


			try {
				info.FromSelf = intent.GetBooleanExtra(K9Intents.ExtraFromSelf, false);
			} catch(Exception ex) {
				AppLog.Warn("Failed to get mail-receive data.", ex);
			}

			
			return info;
		}
		
	}
}

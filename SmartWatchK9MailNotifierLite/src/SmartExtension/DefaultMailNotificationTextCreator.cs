using System;
using System.Text;
using Android.Content;
using Java.Util;
using SmartWatchK9MailNotifierLite.K9MailReceiver;

namespace SmartWatchK9MailNotifierLite.SmartExtension
{
	/// <summary>
	/// Builds the title and message shown on the watch for one received mail.
	/// </summary>
	internal class DefaultMailNotificationTextCreator: IMailNotificationTextCreator
	{
		public Context Context { get; set; }
		public bool IsLiteVersion { get; set; }
		
		public DefaultMailNotificationTextCreator (Context context, bool isLiteVersion)
		{
			if (context == null) {
				throw new ArgumentNullException ("context");
			}
			this.IsLiteVersion = isLiteVersion;
			this.Context = context;
			this.Title = null;
			this.Message = null;
			this.ImageUri = null;
		}
		
		/// <summary>
		/// Title is built before the message; both are left unchanged if mail is null.
		/// </summary>
		public void Create (MailInformation mail)
		{
			// PRE CHECK
			if (mail == null) {
				throw new ArgumentNullException ("mail");
			}
			// ---------------------------------
			CreateTitleString (mail);
			CreateMessageString (mail);
		}
		
		public void CreateImageUri (MailInformation mail)
		{
			ImageUri = null;
		}

		/// <summary>
		/// A preview longer than 3 characters keeps only its first 3, so "Hello" becomes "Hel..."
		/// followed by a blank line and "Mail Received."; a missing preview leaves its line empty.
		/// </summary>
		public void CreateMessageString (MailInformation mail)
		{
			var sb = new StringBuilder ();
			if (mail.HasPreview && mail.Preview.Length > 3) {
				sb.Append (mail.Preview.Substring (0, 3));
				sb.AppendLine ("...");
			} else {
				sb.AppendLine (mail.Preview);	
			}
			sb.AppendLine ();
			sb.AppendLine ("Mail Received.");
			this.Message = sb.ToString ();
		}
		
		private long GetMailDate (MailInformation mail)
		{
			// PRE CHECK
			if (mail == null) {
				throw new ArgumentNullException ("mail");
			}
			// ----------------------------
			Date date;
			// Fields are passed one by one into the java.util.Date constructor, which counts years
			// from 1900 and months from 0, unlike DateTime, so both are shifted here.
			date = new Date(mail.SendDate.Year - 1900,
			                mail.SendDate.Month - 1,
			                mail.SendDate.Day,
			                mail.SendDate.Hour,
			                mail.SendDate.Minute,
			                mail.SendDate.Second);
			return date.Time;
		}

		public void CreateTitleString (MailInformation mail)
		{
			Title = mail.Subject;
		}
		
		public string Title { get; protected set; }

		public string Message { get; protected set; }

		public string ImageUri { get; protected set; }
	}
}

/*
 * Holds the fields of one mail and is filled through its constructors. The setters are internal,
 * so only this assembly can change a value after creation; the Cc setter is also open to
 * subclasses.
 */
using System;
using System.Text;
using Uri = Android.Net.Uri;

namespace SmartWatchK9MailNotifierLite.K9MailReceiver
{
	public class MailInformation
	{
		#region Type Properties

		public string Account { get; internal set; }

		public string Folder { get; internal set; }
	
		public DateTime SendDate { get; internal set; }
	
	
		public string Sender { get; internal set; }
		
		/// <summary>
		/// No constructor takes SenderAddress, so it stays null until it is assigned directly.
		/// </summary>
		public string SenderAddress { get; internal set; }
	
	
		public string To { get; internal set; }
		
		public string Cc { get; protected internal set; }
	
		public string Bcc { get; internal set; }
	
		public string Subject { get; internal set; }
	
		public bool FromSelf { get; internal set; }

		/// <summary>
		/// Both Uid and AccountNumber are -1 when the parameterless constructor builds the object.
		/// </summary>
		public int Uid { get; internal set; }

		public int AccountNumber { get; internal set; }

		public Uri Uri { get; internal set; }

		public string Preview { get; internal set; }
		
		/// <summary>
		/// True for any non-null preview, including an empty string.
		/// </summary>
		public bool HasPreview
		{
			get 
			{
				return Preview != null;
			}
		}
		
		#endregion

		/// <summary>
		/// Copies every constructor-settable field from obj and shares the same Uri reference; obj
		/// must not be null.
		/// </summary>
		public MailInformation (MailInformation obj)
			: this (obj.Account, 
					obj.Folder, 
					obj.SendDate, 
					obj.Sender, 
					obj.To, obj.Cc, 
					obj.Bcc, 
					obj.Subject, 
					obj.FromSelf, 
					obj.Uid, 
					obj.AccountNumber, 
					obj.Uri, 
					obj.Preview)
		{
		}
		
		/// <summary>
		/// Defaults are empty strings for text, the current local time for SendDate, false for
		/// FromSelf, -1 for both numbers, and null for Uri and Preview.
		/// </summary>
		public MailInformation ()
			: this ("", "", DateTime.Now, "", "", "", "", "", false, -1, -1, null, null)
		{
		}

		public MailInformation (
			string account, 
			string folder, 
			DateTime date, 
			string sender, 
			string to, 
			string cc, 
			string bcc, 
			string subject, 
			bool fromself,
			int uid, 
			int accountNo,
			Uri uri, 
			string preview)
		{
			this.Account = account;
			this.Folder = folder;
			this.SendDate = date;
			this.Sender = sender;
			this.To = to;
			this.Cc = cc;
			this.Bcc = bcc;
			this.Subject = subject;
			this.FromSelf = fromself;
			this.Uid = uid;
			this.AccountNumber = accountNo;
			this.Uri = uri;
			this.Preview = preview;
		}

		/// <summary>
		/// StringBuilder appends nothing for null, so a null Uri shows as empty; Preview and
		/// SenderAddress are left out.
		/// </summary>
		public override string ToString ()
		{
			var sb = new StringBuilder ();
			sb.Append ("Mail Receive Info Parser => ");
			sb.Append ("Subject: ");
			sb.Append (this.Subject);
			sb.Append (", From: ");
			sb.Append (this.Sender);
			sb.Append (", To: ");
			sb.Append (this.To);
			sb.Append (", CC: ");
			sb.Append (this.Cc);
			sb.Append (", BCC: ");
			sb.Append (this.Bcc);
			sb.Append (", SendDate: ");
			sb.Append (this.SendDate.ToString ());
			sb.Append (", Account: ");
			sb.Append (this.Account);
			sb.Append (", Folder: ");
			sb.Append (this.Folder);
			sb.Append (", Uri: ");
			sb.Append (this.Uri);
			sb.Append (", AccountNumber: ");
			sb.Append (this.AccountNumber);
			sb.Append (", Uid: ");
			sb.Append (this.Uid);
			return sb.ToString ();
		}
	}
}

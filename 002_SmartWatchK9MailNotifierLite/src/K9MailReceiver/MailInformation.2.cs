using System;
using System.Text;

using Android.Net;

namespace SmartWatchK9MailNotifierLite.K9MailReceiver
{
	/// <summary>
	/// Container of mail information.
	/// </summary>
	public class MailInformation
	{
		/// <summary>
		/// Gets or sets the account.
		/// </summary>
		/// <value>The account.</value>
		public string Account { get; set; }

		/// <summary>
		/// Gets or sets the account number.
		/// </summary>
		/// <value>The account number.</value>
		public int AccountNumber { get; set; }

		/// <summary>
		/// Gets or sets the uid.
		/// </summary>
		/// <value>The uid.</value>
		public int Uid { get; set; }

		/// <summary>
		/// Gets or sets the folder.
		/// </summary>
		/// <value>The folder.</value>
		public string Folder { get; set; }

		/// <summary>
		/// Gets or sets the self.
		/// </summary>
		/// <value>The self.</value>
		public bool FromSelf { get; set; }

		/// <summary>
		/// Gets or sets the subject.
		/// </summary>
		/// <value>The subject.</value>
		public string Subject { get; set; }
		
		/// <summary>
		/// Gets or sets the send date.
		/// </summary>
		/// <value>The send date.</value>
		public DateTime SendDate { get; set; }

		/// <summary>
		/// Gets or sets the sender.
		/// </summary>
		/// <value>The sender.</value>
		public string Sender { get; set; }

		/// <summary>
		/// Gets or sets to.
		/// </summary>
		/// <value>To.</value>
		public string To { get; set; }

		/// <summary>
		/// Gets or sets the cc.
		/// </summary>
		/// <value>The cc.</value>
		public string Cc { get; set; }

		/// <summary>
		/// Gets or sets the bcc.
		/// </summary>
		/// <value>The bcc.</value>
		public string Bcc { get; set; }

		/// <summary>
		/// Gets or sets the URI.
		/// </summary>
		/// <value>The URI.</value>
		public Android.Net.Uri Uri { get; set; }

		/// <summary>
		/// Plain-text preview from the provider's "preview" column; the intent parser never sets
		/// it, so it stays null unless FindMail matched a row.
		/// </summary>
		public string Preview { get; set; }

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
		public override string ToString()
		{
			// Builds a log line such as {sender/2024/03/05 02:15:09/subject/account/1/42/INBOX};
			// null strings append nothing, so empty fields keep their slashes.
			StringBuilder builder = new StringBuilder();
			builder.Append("{");
			
			builder.Append(Sender);
			builder.Append("/");
			// "hh" is the 12-hour clock with no AM/PM marker, so 02:15 and 14:15 print alike; an
			// unset SendDate prints as 0001/01/01 12:00:00.
			builder.Append(SendDate.ToString("yyyy'/'MM'/'dd hh':'mm':'ss"));
			builder.Append("/");
			builder.Append(Subject);
			builder.Append("/");
			builder.Append(Account);
			builder.Append("/");
			builder.Append(AccountNumber);
			builder.Append("/");
			builder.Append(Uid);
			builder.Append("/");
			builder.Append(Folder);
			
			builder.Append("}");			
			return builder.ToString();
		}
	}
}

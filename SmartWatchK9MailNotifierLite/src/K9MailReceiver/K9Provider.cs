using Android.Net;

namespace SmartWatchK9MailNotifierLite.K9MailReceiver
{
	/// <summary>
	/// URIs and column names of the mail client's content provider.
	/// </summary>
	internal class K9Provider
	{
		#region Provider Uris and columnname;

		/// <summary>
		/// Holds a full content URI with a trailing slash, not only the authority.
		/// </summary>
		internal const string Authority = "content://com.fsck.k9.messageprovider/";
		internal static readonly Uri BaseUri = Uri.Parse (Authority);
		internal static readonly Uri InBoxUri = Uri.WithAppendedPath (BaseUri, "inbox_messages/");
		internal static readonly Uri AccountUri = Uri.WithAppendedPath (BaseUri, "accounts");

		internal class AccountUnreadColumns
		{
			public const string Count = "_count";
			public const string Id = "_id";
			public const string AccountName = "accountName";
			public const string UnreadCount = "unread";
			public static readonly string[] DefaultColumns
                    = new string[] {Id, Count, AccountName, UnreadCount};
		}
		
		internal class AccountColumns
		{
			public const string Count = "_count";
			public const string Id = "_id";
			public const string AccountName = "accountName";
			public const string AccountNumber = "accountNumber";
			public static readonly string[] DefaultColumns
                    = new string[] {Id, Count, AccountName, AccountNumber};
		}
		
		internal class MessageColumns
		{
			public const string Count = "_count";
			public const string Id = "_id";
			public const string SendDate = "date";
			public const string Sender = "sender";
			public const string SenderAddress = "senderAddress";
			public const string Subject = "subject";
			public const string Preview = "preview";
			public const string Unread = "unread";
			public const string Account = "account";
			public const string Uri = "uri";
			public const string DeleteUri = "delUri";
			/// <summary>
			/// Column order here is the projection order; readers that use indexes depend on it.
			/// </summary>
			public static readonly string[] DefaultColumns
                    = new string[]{Id, SendDate, Sender, Subject, Preview, Account, Uri, DeleteUri, Unread};
		}

		/// <summary>
		/// Builds a Query Uri of "account_unread/#". / 
		/// The Content Resolver will return 2 columns for the query, "_id", and "_count". / 
		/// By using this query, we can get the total count of account in K9, 
		/// as well as the query for each of the account names and _id.
		/// </summary>
		/// <param name="accountNo">
		/// A <see cref="System.Int32"/> is the account number to search for. It must not be negative.
		/// </param>
		/// <returns>
		/// The Uri
		/// </returns>
		internal static Uri GetAccountUnreadUri (int accountNo)
		{
			if (accountNo < 0) {
				throw new System.ArgumentOutOfRangeException ("accountNo");
			}
			var unreadCnt = string.Format (@"account_unread/{0}", accountNo);
			return Uri.WithAppendedPath (K9Provider.BaseUri, unreadCnt);
		}
		#endregion
	}
}

// Stand-in for the K9 mail client: its message provider (content://com.fsck.k9.messageprovider/).
using System.Collections.Generic;
using Android.App;

namespace Hosts
{
	/// <summary>The K9 mail client; its rows come from inserts.</summary>
	public static class K9Mail
	{
		public const string PackageName = "com.fsck.k9";
		public const string Authority = "com.fsck.k9.messageprovider";

		/// <summary>
		/// accounts, account_unread (<c>account_unread/N</c> is account number N) and inbox_messages
		/// (the columns of the app's K9Provider.MessageColumns plus senderAddress; unread holds "true"/"false").
		/// </summary>
		public const string Schema = @"
CREATE TABLE IF NOT EXISTS accounts (_id INTEGER PRIMARY KEY AUTOINCREMENT, accountNumber INTEGER, accountName TEXT);
CREATE TABLE IF NOT EXISTS account_unread (_id INTEGER PRIMARY KEY AUTOINCREMENT, accountNumber INTEGER, accountName TEXT, unread INTEGER);
CREATE TABLE IF NOT EXISTS inbox_messages (_id INTEGER PRIMARY KEY AUTOINCREMENT, date INTEGER, sender TEXT, senderAddress TEXT,
  subject TEXT, preview TEXT, account TEXT, uri TEXT, delUri TEXT, unread);";

		/// <summary>Adds the K9 package and its message provider to the phone.</summary>
		public static SqliteProvider Install(Phone phone)
		{
			phone.AddPackage(PackageName);
			var provider = new SqliteProvider(phone, Authority, Schema, new Dictionary<string, string> { { "account_unread", "accountNumber" } });
			phone.AddProvider(Authority, provider);
			return provider;
		}
	}
}

// Stand-in for the phone's contacts provider (content://com.android.contacts/contacts/N).
using Android.App;

namespace Hosts
{
	/// <summary>The contacts provider: one table, contacts, with a display name and a photo.</summary>
	public static class Contacts
	{
		public const string Authority = "com.android.contacts";

		public const string Schema = @"
CREATE TABLE IF NOT EXISTS contacts (_id INTEGER PRIMARY KEY AUTOINCREMENT, display_name TEXT, photo BLOB);";

		/// <summary>Adds the contacts provider to the phone.</summary>
		public static SqliteProvider Install(Phone phone)
		{
			var provider = new SqliteProvider(phone, Authority, Schema);
			phone.AddProvider(Authority, provider);
			return provider;
		}
	}
}

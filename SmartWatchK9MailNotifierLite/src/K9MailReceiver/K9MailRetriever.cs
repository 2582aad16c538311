using System;
using System.Text;


using Android.Content;
using Android.Database;
using Android.Net;

using SmartWatchK9MailNotifierLite.Logger;

using Regex = System.Text.RegularExpressions.Regex;

namespace SmartWatchK9MailNotifierLite.K9MailReceiver
{
	/// <summary>
	/// Retrieves Mail Information from K9MailProvider.
	/// </summary>
	public class K9MailRetriever
	{
		/// <summary>
		/// Gets or sets the context.
		/// </summary>
		/// <value>The context.</value>
		public Context Context { get; set; }

		/// <summary>
		/// Every query goes through Context.ContentResolver, so a null context is refused up front.
		/// </summary>
		public K9MailRetriever(Context context) 
		{
			if (context == null) {
				throw new ArgumentNullException("context");
			}
			Context = context;
		}
		
		/// <summary>
		///  Get the unread mail count from the provider.
		/// </summary>
		/// <returns>The unread mail count.</returns>
		/// <param name="accountNo">Account no.</param>
		public int GetUnreadCount(int accountNo) 
		{
			// Returns 0 both when the account has no unread mail and when the query fails or finds
			// no row, so callers cannot tell these apart.
			int result = 0;
			ICursor cursor = null;
			try {
				cursor = Context.ContentResolver.Query(
						K9Provider.GetAccountUnreadUri(accountNo),
						K9Provider.AccountUnreadColumns.DefaultColumns,
						String.Format("{0} = {1}", K9Provider.AccountColumns.AccountNumber, accountNo),
						null,
						null
					);

				if (FirstCursor(cursor)) {
					result = GetIntValue(K9Provider.AccountUnreadColumns.UnreadCount, cursor);
				}
			} catch(Exception ex) {
				AppLog.Error("GetUnreadCount() : Failed to query Account", ex);
			} finally {
				CloseCursor(cursor);
			}
			return result;
		}
		

		
		/// <summary>
		/// Closes the cursor.
		/// </summary>
		/// <param name="cursor">Cursor.</param>
		private static void CloseCursor(ICursor cursor) 
		{
			if (cursor != null) {
				cursor.Close();
			}
		}

		
		/// <summary>
		/// Determines if first cursor the specified cursor.
		/// </summary>
		/// <returns><c>true</c> if first cursor the specified cursor; otherwise, <c>false</c>.</returns>
		/// <param name="cursor">Cursor.</param>
		private static bool FirstCursor(ICursor cursor) 
		{
			if (cursor != null && cursor.MoveToFirst()) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Get the account id from the provider
		/// </summary>
		/// <returns>The account no.</returns>
		/// <param name="accountName">Account name.</param>
		public int GetAccountNo(string accountName) 
		{
			// 0 is returned when no account matches or the query fails.
			int result = 0;
			ICursor cursor = null;
			try {
				cursor = Context.ContentResolver.Query(
						K9Provider.AccountUri,
						K9Provider.AccountColumns.DefaultColumns,
						String.Format("{0} = ?", K9Provider.AccountColumns.AccountName),
						new string[] { accountName ?? "" },
						null
					);

				if (FirstCursor(cursor)) {
					result = GetIntValue(K9Provider.AccountColumns.AccountNumber, cursor);
				}
			} catch(Exception ex) {
				AppLog.Error("GetAccountNo() : Failed to query AccountUnread", ex);
			} finally {
				CloseCursor(cursor);
			}
			return result;
		}

		/// <summary>
		/// Get the account name from the provider
		/// </summary>
		/// <returns>The account name.</returns>
		/// <param name="accountNo">Account no.</param>
		public string GetAccountName(string accountNo) 
		{
			// Null when no account has this number or the query fails.
			string result = null;
			ICursor cursor = null;
			try {
				cursor = Context.ContentResolver.Query(
						K9Provider.AccountUri
					,	K9Provider.AccountColumns.DefaultColumns
					,	String.Format("{0} = ?", K9Provider.AccountColumns.AccountNumber)
					,	new string[] { accountNo ?? "" }
					,	null
					);

				if (FirstCursor(cursor)) {
					result = GetStringValue(K9Provider.AccountColumns.AccountName, cursor);
				}
			} catch(Exception ex) {
				AppLog.Error("GetAccountNo() : Failed to query AccountUnread", ex);
			} finally {
				CloseCursor(cursor);
			}
			return result;
		}

		/// <summary>
		/// Extracts the mail info.
		/// </summary>
		/// <returns>The mail info.</returns>
		/// <param name="cursor">Cursor.</param>
		private MailInformation ExtractMailInfo(ICursor cursor) 
		{
			return ExtractMailInfo(new MailInformation(), cursor);
		}
		
		/// <summary>
		/// Extracts the mail info.
		/// </summary>
		/// <returns>The mail info.</returns>
		/// <param name="orginfo">Orginfo.</param>
		/// <param name="cursor">Cursor.</param>
		private MailInformation ExtractMailInfo(MailInformation orginfo, ICursor cursor) 
		{
			// The cursor must already sit on a row; FindMail calls this only after MoveToFirst
			// succeeded.
			if(cursor == null) {
				throw new ArgumentNullException("cursor");
			}
			// Fills the given record in place when one is passed, so the caller's object is
			// changed as well as returned.
			var result = orginfo ?? new MailInformation();
			AppLog.Verbose("ExtractEmailInfo() orgInfo: " + result.ToString());
			// Each column is read in its own try; a missing column or bad value only logs and
			// keeps the field's earlier value.
			try {
				result.Account = GetStringValue(K9Provider.MessageColumns.Account, cursor);
			} catch(Exception ex) {
				AppLog.Warn("ExtractMailInfo Failed to query Message(Account)", ex);
			}
			try {
				string uriString = GetStringValue(K9Provider.MessageColumns.Uri, cursor);
				global::Android.Net.Uri uri = global::Android.Net.Uri.Parse(uriString);
				result.Uri = uri;
				// Provider URI segments are account number, then folder; int.Parse throws on a
				// non-numeric segment, leaving Folder unchanged.
				result.AccountNumber = int.Parse(uri.PathSegments[0]); 
				result.Folder = uri.PathSegments[1];
			} catch(Exception ex) {
				AppLog.Warn("ExtractMailInfo Failed to query Message(uri)", ex);
			}
			try {
				long time = GetLongValue(K9Provider.MessageColumns.SendDate, cursor);
				var d = new Java.Util.Date(time);
				// The "date" column is epoch milliseconds; Date's year and month are 1900- and
				// 0-based, so they are shifted as in the intent parser.
				result.SendDate = new DateTime(d.Year + 1900, d.Month + 1, d.Date, d.Hours, d.Minutes, d.Seconds);
			} catch(Exception ex) {
				AppLog.Warn("ExtractMailInfo Failed to query Message(Date)", ex);
			}
			try {
				result.Sender = GetStringValue(K9Provider.MessageColumns.Sender, cursor);
			} catch(Exception ex) {
				AppLog.Warn("ExtractMailInfo Failed to query Message(Sender)", ex);
			}
			try {
				result.Subject = GetStringValue(K9Provider.MessageColumns.Subject, cursor);
			} catch(Exception ex) {
				AppLog.Warn("ExtractMailInfo Failed to query Message(Subject)", ex);
			}
			try {
				result.Uid = GetIntValue(K9Provider.MessageColumns.Id, cursor);
			} catch(Exception ex) {
				AppLog.Warn("ExtractMailInfo Failed to query Message(Id)", ex);
			}
			try {
				result.Preview = GetStringValue(K9Provider.MessageColumns.Preview, cursor);
			} catch(Exception ex) {
				AppLog.Warn("ExtractMailInfo Failed to query Message(Preview)", ex);
			}
			
			return result;
		}
		
		/// <summary>
		/// Finds the mail.
		/// </summary>
		/// <returns>The mail.</returns>
		/// <param name="uuid">Uuid.</param>
		public MailInformation FindMail(int uuid)
		{
			return FindMail(uuid, null);
		}

		/// <summary>
		/// Finds the mail.
		/// </summary>
		/// <returns>The mail.</returns>
		/// <param name="uuid">Uuid.</param>
		/// <param name="orgInfo">Org info.</param>
		public MailInformation FindMail(int uuid, MailInformation orgInfo) 
		{
			// Returns orgInfo unchanged, possibly null, when no row matches or the query throws.
			MailInformation result = orgInfo;
			ICursor cursor = null;
			try {
				cursor = Context.ContentResolver.Query(
						K9Provider.InBoxUri
					,	K9Provider.MessageColumns.DefaultColumns
					,	String.Format("{0} = {1}", K9Provider.MessageColumns.Id, uuid) 
					,	null
					,	null
					);
				if (FirstCursor(cursor)) {
					result = ExtractMailInfo(result, cursor);
				} else {
					AppLog.Warn("FindMail() : Faild to Query Mail(FindCursor() == false), InBoxUri: " + K9Provider.InBoxUri);
				}
			} catch(Exception ex) {
				AppLog.Error("FindMail() : Faild to Query Mail", ex);
			} finally {
				CloseCursor(cursor);
			}
			return result;
		}

		/// <summary>
		/// Gets the value of the int.
		/// </summary>
		/// <returns>The int value.</returns>
		/// <param name="column">Column.</param>
		/// <param name="cursor">Cursor.</param>
		public int GetIntValue(string column, ICursor cursor) 
		{
			if (cursor == null) {
				throw new ArgumentNullException("cursor");
			}
			// GetColumnIndex gives -1 for an unknown column, and reading index -1 throws; the
			// Extract callers catch that per field.
			return cursor.GetInt(cursor.GetColumnIndex(column));
		}

		/// <summary>
		/// Gets the value of the long.
		/// </summary>
		/// <returns>The long value.</returns>
		/// <param name="column">Column.</param>
		/// <param name="cursor">Cursor.</param>
		public long GetLongValue(string column, ICursor cursor) 
		{
			if (cursor == null) {
				throw new ArgumentNullException("cursor");
			}
			return cursor.GetLong(cursor.GetColumnIndex(column));
		}

		/// <summary>
		/// Gets the value of the string.
		/// </summary>
		/// <returns>The string value.</returns>
		/// <param name="column">Column.</param>
		/// <param name="cursor">Cursor.</param>
		public string GetStringValue(string column, ICursor cursor) 
		{
			if (cursor == null) {
				throw new ArgumentNullException("cursor");
			}
			return cursor.GetString(cursor.GetColumnIndex(column));
		}
		
		/// <summary>
		/// Gets the value of the boolean.
		/// </summary>
		/// <returns>The bool string value.</returns>
		/// <param name="column">Column.</param>
		/// <param name="cursor">Cursor.</param>
		public bool GetBoolStringValue(string column, ICursor cursor) 
		{
			if (cursor == null) {
				throw new ArgumentNullException("cursor");
			}
			// bool.Parse accepts only "True" or "False" in any case; "1", "0" or null throw.
			return bool.Parse(cursor.GetString(cursor.GetColumnIndex(column)));
		}
	}
}

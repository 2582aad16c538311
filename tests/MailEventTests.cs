/*
 * Drives the mail receiver through TestPhone broadcasts and checks the notification event rows it
 * writes. RegisteredPhone broadcasts the register request first, so each test starts from a
 * registered extension. AddMail puts a message row into the mail app's inbox provider for the
 * receiver to look up by id. The last test queries K9MailRetriever directly against the accounts
 * and unread tables.
 */
using Android.Content;
using Hosts;
using SmartWatchK9MailNotifierLite.K9MailReceiver;
using SmartWatchK9MailNotifierLite.SmartExtension;
using Xunit;
using Aef = SmartExtensionCS.Aef;
using Uri = Android.Net.Uri;

namespace Tests
{
	public class MailEventTests
	{
		const string MailReceived = "com.fsck.k9.intent.action.EMAIL_RECEIVED";
		static readonly Uri Inbox = Uri.Parse("content://" + K9Mail.Authority + "/inbox_messages");

		static TestPhone RegisteredPhone()
		{
			var phone = new TestPhone();
			phone.Broadcast(Aef.Registration.Intents.ExtensionRegisterRequestIntent);
			// Registration itself inserts an update message event; deleting it here lets each test
			// expect a single event.
			phone.App.ContentResolver.Delete(Aef.Notification.Event.Uri, null, null);
			return phone;
		}

		static void AddMail(TestPhone phone, int id, string subject, string preview)
		{
			phone.Insert(Inbox, "_id", id, "subject", subject, "preview", preview, "sender", "alice@example.com",
				"account", "Work", "uri", "email://messages/1/INBOX/" + id, "date", 1700000000000L);
		}

		[Fact]
		public void ANewMailBecomesAnEventOfTheSource()
		{
			using var phone = RegisteredPhone();
			AddMail(phone, 7, "Lunch", "See you at noon");

			phone.Broadcast(MailReceived, "email://messages/1/INBOX/7");

			var e = Assert.Single(phone.Rows(Aef.Notification.Event.Uri));
			Assert.Equal("Lunch", e["display_name"]);
			// A preview longer than three characters keeps its first three plus "...", followed by
			// a blank line and "Mail Received.", so "See you at noon" becomes "See...".
			Assert.Equal("See...\n\nMail Received.\n", e["message"]);
			// Mail events are marked personal "1"; shown messages get "0".
			Assert.Equal("1", e["personal"]);
			Assert.Equal("0", e["readStatus"]);
			// The event points at the single source row that registration created.
			Assert.Equal(Assert.Single(phone.Rows(Aef.Notification.Source.Uri))["_id"], e["sourceId"]);
			// publishedTime must lie within the last minute, so it is the time of receipt, not the
			// fixed date column.
			Assert.InRange(long.Parse(e["publishedTime"]), Java.Lang.JavaSystem.CurrentTimeMillis() - 60000, Java.Lang.JavaSystem.CurrentTimeMillis());
		}

		[Fact]
		public void APreviewOfThreeCharactersOrFewerIsKeptWhole()
		{
			using var phone = RegisteredPhone();
			AddMail(phone, 3, "Hi", "Yes");

			phone.Broadcast(MailReceived, "email://messages/1/INBOX/3");

			// "Yes" has exactly three characters, so no ellipsis is added.
			Assert.Equal("Yes\n\nMail Received.\n", Assert.Single(phone.Rows(Aef.Notification.Event.Uri))["message"]);
		}

		[Fact]
		public void NothingIsInsertedBeforeRegistration()
		{
			using var unregistered = new TestPhone();
			AddMail(unregistered, 7, "Lunch", "See you at noon");
			unregistered.Broadcast(MailReceived, "email://messages/1/INBOX/7");
			// Without the register broadcast, the same mail adds no event.
			Assert.Empty(unregistered.Rows(Aef.Notification.Event.Uri));
		}

		[Fact]
		public void AMailThatK9DoesNotHoldBecomesAnEventFromTheIntentWithoutPreview()
		{
			using var phone = RegisteredPhone();
			// No inbox row has id 8, so the subject comes from the SUBJECT extra, and the message
			// is only the fixed suffix.
			phone.Broadcast(MailReceived, "email://messages/1/INBOX/8", "com.fsck.k9.intent.extra.SUBJECT", "Lunch");

			var e = Assert.Single(phone.Rows(Aef.Notification.Event.Uri));
			Assert.Equal(("Lunch", "\n\nMail Received.\n"), (e["display_name"], e["message"]));
		}

		[Fact]
		public void AShownMessageBecomesAnEvent()
		{
			using var phone = RegisteredPhone();

			// The title and text go into the event unchanged.
			SWMessageSender.SendShowMessageIntent(phone.App, "Hello", "A plain message");

			var e = Assert.Single(phone.Rows(Aef.Notification.Event.Uri));
			Assert.Equal("Hello", e["display_name"]);
			Assert.Equal("A plain message", e["message"]);
			Assert.Equal("0", e["personal"]);
		}

		[Fact]
		public void K9LookupsAnswerFromTheAccountsAndGiveZeroOrNullForAnUnknownAccount()
		{
			using var phone = new TestPhone();
			phone.Insert(Uri.Parse("content://" + K9Mail.Authority + "/accounts"), "accountNumber", 2, "accountName", "Work");
			// Both tables tie account number 2 to the name Work, with 5 unread mails.
			phone.Insert(Uri.Parse("content://" + K9Mail.Authority + "/account_unread"), "accountNumber", 2, "accountName", "Work", "unread", 5);
			var retriever = new K9MailRetriever(phone.App);

			Assert.Equal(2, retriever.GetAccountNo("Work"));
			Assert.Equal("Work", retriever.GetAccountName("2"));
			Assert.Equal(5, retriever.GetUnreadCount(2));
			// An unknown account gives 0 for number lookups and null for the name, rather than an
			// exception.
			Assert.Equal(0, retriever.GetAccountNo("Home"));
			Assert.Null(retriever.GetAccountName("3"));
			Assert.Equal(0, retriever.GetUnreadCount(3));
		}
	}
}

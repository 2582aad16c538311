using System;
using Android.Content;
using SmartWatchK9MailNotifierLite.K9MailReceiver;
using Xunit;
using Uri = Android.Net.Uri;

namespace Tests
{
	public class K9MailIntentParserTests
	{
		static Intent MailIntent(string action, string data)
		{
			var intent = new Intent(action, Uri.Parse(data));
			intent.PutExtra("com.fsck.k9.intent.extra.ACCOUNT", "Work");
			intent.PutExtra("com.fsck.k9.intent.extra.FOLDER", "INBOX");
			intent.PutExtra("com.fsck.k9.intent.extra.SUBJECT", "Lunch");
			intent.PutExtra("com.fsck.k9.intent.extra.FROM", "alice@example.com");
			return intent;
		}

		[Fact]
		public void ParsesTheReceivedMailIntent()
		{
			var mail = K9MailIntentParser.ParseIntent(MailIntent("com.fsck.k9.intent.action.EMAIL_RECEIVED", "email://messages/1/INBOX/7"));

			Assert.Equal(1, mail.AccountNumber);
			Assert.Equal(7, mail.Uid);
			Assert.Equal("Work", mail.Account);
			Assert.Equal("INBOX", mail.Folder);
			Assert.Equal("Lunch", mail.Subject);
			Assert.Equal("alice@example.com", mail.Sender);
		}

		[Fact]
		public void RefusesAnotherAction()
		{
			// Only the received action is accepted; any other action throws
			// ArgumentOutOfRangeException.
			Assert.Throws<ArgumentOutOfRangeException>(() => K9MailIntentParser.ParseIntent(MailIntent("com.fsck.k9.intent.action.EMAIL_DELETED", "email://messages/1/INBOX/7")));
		}

		[Fact]
		public void ABadUidKeepsTheAccountNumberAndTheExtras()
		{
			var mail = K9MailIntentParser.ParseIntent(MailIntent("com.fsck.k9.intent.action.EMAIL_RECEIVED", "email://messages/2/INBOX/seven"));

			Assert.Equal(2, mail.AccountNumber);
			// A last segment that is not a number gives Uid -1, while the account number and the
			// extras are still read.
			Assert.Equal(-1, mail.Uid);
			Assert.Equal("Lunch", mail.Subject);
		}
	}
}

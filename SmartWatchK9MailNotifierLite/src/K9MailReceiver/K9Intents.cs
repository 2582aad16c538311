/*
 * String constants for the mail client's broadcast actions and extra keys. The receiver's intent
 * filter and the service's start-command dispatch compare against these exact values, so changing
 * one changes what is received or handled.
 */
namespace SmartWatchK9MailNotifierLite.K9MailReceiver
{
	internal class K9Intents
	{
		#region Intents

		/// <summary>
		/// Both of these actions are in the receiver's filter, but the service acts only on the
		/// received one.
		/// </summary>
		public const string ActionEmailReceived = "com.fsck.k9.intent.action.EMAIL_RECEIVED";
		public const string ActionEmailDeleted = "com.fsck.k9.intent.action.EMAIL_DELETED";
		public const string ActionRefreshObserver = "com.fsck.k9.intent.action.REFRESH_OBSERVER";

		public const string ExtraAccount = "com.fsck.k9.intent.extra.ACCOUNT";
		public const string ExtraFolder = "com.fsck.k9.intent.extra.FOLDER";
		public const string ExtraSendDate = "com.fsck.k9.intent.extra.SENT_DATE";
		public const string ExtraFrom = "com.fsck.k9.intent.extra.FROM";
		public const string ExtraTo = "com.fsck.k9.intent.extra.TO";
		public const string ExtraCc = "com.fsck.k9.intent.extra.CC";
		public const string ExtraBcc = "com.fsck.k9.intent.extra.BCC";
		public const string ExtraSubject = "com.fsck.k9.intent.extra.SUBJECT";
		public const string ExtraFromSelf = "com.fsck.k9.intent.extra.FROM_SELF";

		#endregion
	}
}

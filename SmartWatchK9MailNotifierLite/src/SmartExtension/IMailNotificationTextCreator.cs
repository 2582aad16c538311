namespace SmartWatchK9MailNotifierLite.SmartExtension
{
	/// <summary>
	/// Create Notification text from MailInformation.
	/// </summary>
	interface IMailNotificationTextCreator
	{
		string Title { get; }
		string Message { get; }
		string ImageUri { get; }
		/// <summary>
		/// Fills Title, Message and ImageUri from the mail; callers read them only after this and
		/// must handle null Title and Message.
		/// </summary>
		void Create(SmartWatchK9MailNotifierLite.K9MailReceiver.MailInformation mail);
	}
}

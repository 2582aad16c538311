/*
 * Integer resource ids grouped by kind, which the other classes use to look up icons, texts,
 * preference keys and the settings layout. Each id must name a resource that exists in the
 * package, or the lookup calls that take it, such as GetString, throw.
 */
using System.Runtime.CompilerServices;


namespace SmartWatchK9MailNotifierLite
{
	public class Resource
	{
		public Resource ()
		{
		}



		public class Attribute
		{
			private Attribute ()
			{
			}
		}



		/// <summary>
		/// These icons are turned into URI strings during registration. Icon and icon_extension are
		/// the host and extension icons, and the three message icons belong to the notification
		/// source.
		/// </summary>
		public class Drawable
		{
			public const int icn_18x18_black_white_message_notification = 2130837504;

			public const int icn_18x18_message_notification = 2130837505;

			public const int icn_30x30_message_notification = 2130837506;

			public const int Icon = 2130837507;

			public const int icon_extension = 2130837508;

			private Drawable ()
			{
			}
		}



		/// <summary>
		/// The PreferenceKey_* entries hold the key strings that the settings screen and the
		/// service use to find preferences or stored values. The rest are display texts, action
		/// labels and a store URI.
		/// </summary>
		public class String
		{
			public const int ActionEventOpen = 2130968592;

			public const int ActionEventRemove = 2130968591;

			public const int ActionEventReply = 2130968593;

			public const int ApplicationName = 2130968576;

			public const int AskDialog_DeleteEvents = 2130968587;

			public const int ExtensionName = 2130968577;

			public const int ExtensionSourceName = 2130968578;

			public const int MailSendDateDesc = 2130968580;

			public const int MailSenderDesc = 2130968581;

			public const int MessageUpdateAndAdBody = 2130968596;

			public const int MessageUpdateAndAdTitle = 2130968595;

			public const int NormalVersionMarketUri = 2130968594;

			public const int OkCancelAsker_DefaultTitle = 2130968597;

			public const int PreferenceKey_DeleteEvents = 2130968585;

			public const int PreferenceKey_GetNormalVersion = 2130968583;

			public const int PreferenceKey_LatestVersion = 2130968590;

			public const int PreferenceOption_DeleteEvents = 2130968586;

			public const int PreferenceOption_GetNormalVersion = 2130968584;

			public const int PreferenceTitle = 2130968582;

			public const int ResultFailed_DelevetEvents = 2130968588;

			public const int ResultSucceeded_DeleteEvents = 2130968589;

			public const int TextToSpeech = 2130968579;

			private String ()
			{
			}
		}



		/// <summary>
		/// preferences is the settings layout that the preference activity loads.
		/// </summary>
		public class Xml
		{
			public const int preferences = 2130903040;

			private Xml ()
			{
			}
		}
	}
}

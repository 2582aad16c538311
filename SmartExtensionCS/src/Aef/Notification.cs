/*
 * Holds the fixed names used to talk to the notification content provider: its authority, a
 * content URI per table, the column names of each table, and the intent actions and extra keys.
 * Every field is static, so callers read values such as Notification.Source.Uri or
 * Notification.EventColumns.Title without creating an object. Each table URI is built from BaseUri
 * when its nested class is first used, and BaseUri in turn needs Authority to be set already.
 */
using System;
using Uri = Android.Net.Uri;

namespace SmartExtensionCS.Aef
{
    public class Notification
    {
        /// <summary>
        /// The protected constructor keeps the outer class from being created except through a
        /// subclass, since it carries only static data.
        /// </summary>
        protected Notification() { }

        /// <summary>
        /// Static initializers run in declaration order, so Authority must stay above BaseUri,
        /// which formats it into the content URI.
        /// </summary>
        public static readonly string Authority = "com.sonyericsson.extras.liveware.aef.notification";

        protected static readonly Uri BaseUri = Uri.Parse(string.Format("content://{0}", Authority));

        /// <summary>
        /// Only the two actions are const, which lets them be used as switch case labels and
        /// attribute arguments; the extra keys are readonly fields.
        /// </summary>
        public abstract class Intents
        {
            public static readonly string ExtraEventid = "event_id";
            public static readonly string ExtraSourceId = "source_id";
            public static readonly string ExtraActoin = "action";
            public static readonly string ExtraExtensionKey = "extension_key";
            public static readonly string ExtraAhaPackageName = "aha_package_name";

            /// <summary>
            /// These three values are the same strings as the Action1 to Action3 column names in
            /// SourceColumns.
            /// </summary>
            public static readonly string ExtensionAction1 = "action_1";
            public static readonly string ExtensionAction2 = "action_2";
            public static readonly string ExtensionAction3 = "action_3";

            public const string ViewEventIntent = "com.sonyericsson.extras.liveware.aef.notification.VIEW_EVENT_DETAIL";
            public const string RefreshRequestIntent = "com.sonyericsson.extras.liveware.aef.notification.REFRESH_REQUEST";

            protected Intents() { }
        }

        public abstract class Source
        {
            protected Source() { }

            public static readonly string TableName = "source";

            public static readonly string MimeType = "aef-source";

            public static readonly string SourcesPath = "source";

            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, SourcesPath);
        }

        public abstract class SourceColumns
        {
            protected SourceColumns() { }

            /// <summary>
            /// Count and Id use the leading-underscore names that Android's BaseColumns defines for
            /// cursors.
            /// </summary>
            public static readonly string Count = "_count";

            public static readonly string Id = "_id";

            public static readonly string Name = "name";

            public static readonly string IconUri1 = "iconUri1";

            public static readonly string IconUri2 = "iconUri2";

            public static readonly string IconUriBlackwhite = "iconUriBlackWhite";

            public static readonly string Enabled = "enabled";

            public static readonly string Action1 = "action_1";

            public static readonly string Action2 = "action_2";

            public static readonly string Action3 = "action_3";

            public static readonly string UpdateTime = "updateTime";

            public static readonly string TextToSpeech = "textToSpeech";

            public static readonly string ExtensionSpecificId = "extension_specific_id";

            public static readonly string PackageName = "packageName";
        }

        public abstract class Event
        {
            protected Event() { }

            public static readonly string TableName = "event";

            public static readonly string MimeType = "aef-event";

            public static readonly string EventsPath = "event";

            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, EventsPath);
        }

        public abstract class EventColumns
        {
            protected EventColumns() { }

            public static readonly string Count = "_count";

            public static readonly string Id = "_id";

            public static readonly string SourceId = "sourceId";

            public static readonly string Title = "title";

            public static readonly string ImageUri = "imageUri";

            public static readonly string PublishedTime = "publishedTime";

            public static readonly string Personal = "personal";

            public static readonly string Message = "message";

            public static readonly string GeoData = "geoData";

            public static readonly string EventReadStatus = "readStatus";

            public static readonly string TimeStamp = "timeStamp";

            public static readonly string DisplayName = "display_name";

            public static readonly string ProfileImageUri = "profile_image_uri";

            public static readonly string ContactsReference = "contacts_reference";

            public static readonly string FriendKey = "friend_key";
        }

        public abstract class SourceEvent
        {
            protected SourceEvent() { }

            public static readonly string MimeType = "aef-source-event";

            public static readonly string SourceEventsPath = "source_event";

            /// <summary>
            /// Unlike Source and Event, this type has no TableName, only a MIME type, a path and a
            /// URI.
            /// </summary>
            public static readonly Uri Uri = Uri.WithAppendedPath(BaseUri, SourceEventsPath);
        }

        /// <summary>
        /// This class inherits SourceColumns, so every source column name can also be reached
        /// through this type, with EventId added.
        /// </summary>
        public abstract class SourceEventColumns : SourceColumns
        {
            protected SourceEventColumns() { }

            public static readonly string EventId = "eventId";
        }
    }
}

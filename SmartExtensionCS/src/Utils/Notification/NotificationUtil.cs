using System;
using Android.Content;
using Android.Database;
using static SmartExtensionCS.Aef.Notification;

namespace SmartExtensionCS.Utils.Notification
{
    /// <summary>
    /// Helpers for the host's notification provider: this extension's sources and their events.
    /// </summary>
    public class NotificationUtil
    {
        /// <summary>
        /// Returned when no source matches, or when a delete fails.
        /// </summary>
        public static readonly int InvalidID = -1;

        /// <summary>
        /// The _id of this package's source with the given extension specific id, or InvalidID.
        /// </summary>
        public static long GetSourceId(Context context, string extensionSpecificId)
        {
            long sourceId = InvalidID;
            ICursor cursor = null;
            try
            {
                cursor = QuerySources(context, new string[] { SourceColumns.Id },
                        string.Format("{0} = ? AND {1} = ?", SourceColumns.PackageName, SourceColumns.ExtensionSpecificId),
                        new string[] { context.PackageName, extensionSpecificId }, null);
                if (cursor != null && cursor.MoveToFirst())
                {
                    sourceId = cursor.GetLong(cursor.GetColumnIndexOrThrow(SourceColumns.Id));
                }
            }
            catch (Exception e)
            {
                if (Dbg.DEBUG)
                {
                    Dbg.Error("Failed to query source\n" + e.ToString());
                }
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Close();
                }
            }
            return sourceId;
        }

        public static ICursor QuerySources(Context context, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return context.ContentResolver.Query(Source.Uri, projection, selection, selectionArgs, sortOrder);
        }

        /// <summary>
        /// Queries the source_event view, limited to enabled sources and the caller's selection.
        /// </summary>
        public static ICursor QueryEventsFromEnabledSources(Context context, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            string where = string.Format("{0} = 1", SourceColumns.Enabled);
            if (!string.IsNullOrEmpty(selection))
            {
                where += " AND (" + selection + ")";
            }
            return context.ContentResolver.Query(SourceEvent.Uri, projection, where, selectionArgs, sortOrder);
        }

        /// <summary>
        /// Deletes the matching events and returns their count, or InvalidID when the delete fails.
        /// </summary>
        public static int DeleteEvents(Context context, string where, string[] selectionArgs)
        {
            try
            {
                return context.ContentResolver.Delete(Event.Uri, where, selectionArgs);
            }
            catch (Exception e)
            {
                if (Dbg.DEBUG)
                {
                    Dbg.Error("Failed to delete events\n" + e.ToString());
                }
                return InvalidID;
            }
        }

        public static int DeleteAllEvents(Context context)
        {
            return DeleteEvents(context, null, null);
        }
    }
}

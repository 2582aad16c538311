/*
 * Drives a SmartWatch widget that shows the newest notification event from enabled sources.
 * OnStartRefresh registers an EventContentObserver on the event URI and draws once; each content
 * change calls UpdateWidget(true), which reads the newest event with GetEvent, stores it in
 * LastEvent, builds a bitmap with GetBitmap and passes it to ShowBitmap. GetBitmap also schedules
 * a refresh at the next minute for recent events, and OnScheduledRefresh redraws then.
 * OnStopRefresh cancels that refresh and unregisters the observer.
 */
using System;
using System.Linq;

using Android.Text;
using Android.Text.Style;
using Android.Database;
using Android.OS;

using SmartExtensionCS.Utils;
using SmartExtensionCS.Utils.Widget;
using SmartExtensionCS.Utils.Control;
using SmartExtensionCS.Utils.Registration;
using SmartExtensionCS.Utils.Notification;
using SmartExtensionCS.Utils.Constants;
using static SmartExtensionCS.Aef.Notification;
using SmartExtensionCS.Aef.Control;

using Android.Content;
using Android.Graphics;

namespace SmartExtensionCS.Utils.Widget
{
	public class NotificationWidgetExtension : WidgetExtension
	{
		public static int RequiredApiVersion = 1;
		protected int NoEventsTextResourceId { get; set; }
		
		protected int DefaultSourceIconResourceId { get; set; }

		protected string ExtensionKey { get; set; }

		protected Handler Handler { get; set; }
		
		/// <summary>
		/// Columns read by GetEvent; GetColumnIndexOrThrow there throws if one is missing from this
		/// list.
		/// </summary>
		protected static readonly string[] EventProjection = new string[] {
	        EventColumns.ContactsReference,
	        EventColumns.FriendKey,
	        EventColumns.Message,
	        EventColumns.PublishedTime,
	        EventColumns.ProfileImageUri,
	        EventColumns.Title,
	        EventColumns.SourceId
	    };

        protected EventContentObserver Observer { get; set; }

		protected NotificationWidgetEvent LastEvent { get; set; }

		public NotificationWidgetExtension(Context context, Handler handler, string hostAppPackageName, string extensionKey, int noEventsTextResourceId, int defaultSourceIconResourceId) : base(context, hostAppPackageName)
		{
			// Both checks run before any field is set; the handler is later given to the content
			// observer, so its change callbacks run on that handler's thread.
			if(extensionKey == null)
			{
				throw new System.ArgumentNullException("extensionKey");
			}
			if(handler == null)
			{
				throw new System.ArgumentNullException("handler");
			}
			Handler = handler;
			
			NoEventsTextResourceId = noEventsTextResourceId;
			DefaultSourceIconResourceId = defaultSourceIconResourceId;
			ExtensionKey = extensionKey;
		}

		public static int SupportedWidgetWidth
		{
			// Read from the shared device data, 128 by 110 with its defaults.
			get { return SmartExtensionDeviceData.Instance.SmartWatch.WidgetOuterWidth; }
		}

        public static int SupportedWidgetHeight
		{
			get { return SmartExtensionDeviceData.Instance.SmartWatch.WidgetOuterHeight; }
		}

		public override void OnScheduledRefresh ()
		{
			UpdateWidget(false);
		}

		public override void OnStartRefresh ()
		{
			// Changes under Event.Uri and its descendants, as the true argument asks, trigger
			// UpdateWidget(true).
			Observer = new EventContentObserver (Handler, this);
			Context.ContentResolver.RegisterContentObserver(Event.Uri, true, Observer);
			
			UpdateWidget(false);
		}

		public Bitmap GetBitmap(NotificationWidgetEvent e)
		{

            SmartWatchWidgetImage image;
            // With no event, a plain image shows the no-events text and the default source icon.
            if (e == null)
            {
                image = new SmartWatchWidgetImage(Context);
                image.Text = NoEventsText;
                image.SetIconByResourceId(DefaultSourceIconResourceId);
            }
            else
            {

				image = new SmartWatchNotificationWidgetImage(Context, e);
                image.SetIconByUri(GetSourceIconUri(e.SourceId));

                //cancel pending changes
                CancelScheduledRefresh(ExtensionKey);

                long currentTime = Java.Lang.JavaSystem.CurrentTimeMillis();
                // 60 * 61 * 1000 is 3,660,000 ms, 61 minutes; Math.Abs lets event times up to that
                // far in the future count as recent too.
                if (Math.Abs(e.Time - currentTime) < 60 * 61 * 1000)
                {
                    // Something reported within the last hour, schedule update at the start of the next minute. Can make
                    // it faster, but perhaps it will be a power penalty
                    Java.Util.Calendar myTime = new Java.Util.GregorianCalendar();
					// Adding a second and a minute, then zeroing the seconds, gives the next
					// minute start: 10:15:30 becomes 10:15:31, then 10:16:31, then 10:16:00.
					// Milliseconds are left as they were.
					myTime.Add(Java.Util.CalendarField.Second, 1);
					myTime.Add(Java.Util.CalendarField.Minute, 1);
					myTime.Set(Java.Util.CalendarField.Second, 0);
					ScheduleRefresh(myTime.TimeInMillis, ExtensionKey);					
				}
			}

			return image.Bitmap;
		}

		protected void UpdateWidget(bool checkEvent)
		{
			if (Dbg.DEBUG)
			{
				Dbg.Debug("updateWidget");
			}

			NotificationWidgetEvent e = GetEvent();

			// When checkEvent is set and the event equals LastEvent, or both are null, only a
			// debug message is written; LastEvent and the bitmap are updated below in every case.
			if (checkEvent && ((LastEvent != null && LastEvent.Equals(e)) || (LastEvent == null && e == null)))				
			{
				if (Dbg.DEBUG)
				{
					Dbg.Debug("No change in widget data. No update.");
				}
			}
			LastEvent = e;
			ShowBitmap(GetBitmap(e));
        }

        protected NotificationWidgetEvent GetEvent ()
		{
			NotificationWidgetEvent nwe = null;
		
			ICursor cursor = null;
			try
			{
				// A null cursor means no events, and the widget then shows the no-events image.
				cursor = GetEventCursor();
				if (cursor == null)
				{
					return null;
				}

				nwe = new NotificationWidgetEvent(Context);
				nwe.ContactReference = cursor.GetString(cursor.GetColumnIndexOrThrow(EventColumns.ContactsReference));
				nwe.ProfileImageUri = cursor.GetString(cursor.GetColumnIndexOrThrow(EventColumns.ProfileImageUri));
				nwe.Title = cursor.GetString(cursor.GetColumnIndexOrThrow(EventColumns.Title));
				nwe.Message = cursor.GetString(cursor.GetColumnIndexOrThrow(EventColumns.Message));
				nwe.Time = cursor.GetLong(cursor.GetColumnIndexOrThrow(EventColumns.PublishedTime));
				// Count is the number of unread events, queried separately, not a column of this
				// row.
				nwe.Count = GetCount();
				nwe.SourceId = cursor.GetInt(cursor.GetColumnIndexOrThrow(EventColumns.SourceId));
				nwe.FriendKey = cursor.GetString(cursor.GetColumnIndexOrThrow(EventColumns.FriendKey));
			}
            catch (Exception ex)
            {
                if (Dbg.DEBUG)
                    Dbg.Debug("Failed to query events" + ex.ToString());
                // Any failure, such as a missing column, yields null, which draws as no events.
                nwe = null;
            }
			finally
            {
				// The cursor is closed here in every case, so the returned event holds only copied
				// values.
				if(cursor != null)
                {
                     cursor.Close();
                }
            }
            return nwe;
		}

		protected ICursor GetEventCursor()
		{
			ICursor cursor = null;

            // The sort clause carries "limit 1", so at most the newest event by published time is
            // returned.
            cursor = NotificationUtil.QueryEventsFromEnabledSources(Context, EventProjection, null, null, EventColumns.PublishedTime + " desc limit 1");
            if(cursor != null)
            {
                // The cursor is closed and the same query run again; the second cursor is returned
                // only if it still has a row.
                if (cursor.MoveToFirst())
                {
                    cursor.Close();
                    cursor = NotificationUtil.QueryEventsFromEnabledSources(Context, EventProjection, null, null, EventColumns.PublishedTime + " desc limit 1");

                    if(cursor != null && !cursor.MoveToFirst())
                    {
                        cursor.Close();
                        cursor = null;
                    }
                }
                else
                {
                    cursor.Close();
                    cursor = null;
                }
            }
            // A returned cursor points at its single row and must be closed by the caller; null
            // means no event.
            return cursor;
		}

		protected int BadgeCount
		{
			get {return GetCount();}
		}


		protected int GetCount()
		{
			int count = 0;

			ICursor cursor = null;
			try
			{
				// Counts events whose read status is 0, that is unread, with no projection; a
				// failed or null query leaves 0.
				cursor = NotificationUtil.QueryEventsFromEnabledSources(Context
					, null
					, EventColumns.EventReadStatus + "= 0"
					, null, null);
				
				if(cursor != null) {
				    count = cursor.Count;
				}
			}
			catch(Exception e)
            {
                if (Dbg.DEBUG)
                    Dbg.Debug("Failed to query events" + e.ToString());
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Close();
                }
            }

			return count;
		}

		public string GetSourceIconUri(long sourceId)
		{
			string iconUri = null;
			
			ICursor cursor = null;
			try
			{
				// The source id is written into the selection text, so only the matching source
				// row is read; a missing row or a failure gives null.
				cursor = NotificationUtil.QuerySources(Context
					,null
					,string.Format("{0} = {1}", SourceColumns.Id, sourceId)
					,null, null);
				
				if(cursor != null && cursor.MoveToFirst())
				{
					iconUri = cursor.GetString(cursor.GetColumnIndexOrThrow(SourceColumns.IconUri1));
				}
			}
			catch (Exception e)
            {
                if (Dbg.DEBUG) Dbg.Debug("Failed to query source" + e.ToString());
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Close();
                }
            }

			return iconUri;
		}


		public string NoEventsText
        {
			get { return GetNoEventsText(); }
		}

		public string GetNoEventsText()
		{
			// Loads the string resource each time it is read.
			return Context.GetString(NoEventsTextResourceId);
		}

		public override void OnStopRefresh()
		{
			CancelScheduledRefresh(ExtensionKey);
			// The null check lets stop run when start never registered an observer, and clearing
			// it makes a second stop skip unregistering.
			if (Observer != null)
			{
				Context.ContentResolver.UnregisterContentObserver(Observer);
				Observer = null;
			}
		}

		public override void OnTouch(TouchAction type, int x, int y)
		{
			// Touches outside the active area are dropped; inside it, the host app gets the
			// enter-new-level intent.
			if (!SmartWatchConst.ActiveWidgetTouchArea.Contains(x, y))
			{
				if (Dbg.DEBUG)
				{
					Dbg.Debug(string.Format("Touch outside active area x:{0}, y:{1}", x, y));
				}
				return;
			}

			Intent intent = new Intent("com.sonyericsson.extras.aef.widget.ENTER_NEW_LEVEL");
			SendToHostApp(intent);
		}
		
		protected class EventContentObserver : ContentObserver
		{
			public NotificationWidgetExtension Extension { get; set; }

			public EventContentObserver(Handler handler, NotificationWidgetExtension we) : base(handler)
			{
				Extension = we;
			}

			/// <summary>
			/// Built with no extension, OnChange does nothing until Extension is set.
			/// </summary>
			public EventContentObserver(Handler handler): this (handler, null)
			{}

		    public override void OnChange(bool selfChange)
            {
		    	if (Extension != null)
		    	{
		    		Extension.UpdateWidget(true);
				}
			}

		}
    }
}

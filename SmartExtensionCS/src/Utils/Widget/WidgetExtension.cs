using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using SmartExtensionCS.Aef.Control;

namespace SmartExtensionCS.Utils.Widget
{
	/// <summary>
	/// A widget shown by one host app. The extension service hands it the host's widget requests;
	/// it sends the host its images and other requests.
	/// </summary>
	public abstract class WidgetExtension
	{
		public const string StartRefreshImageIntent = "com.sonyericsson.extras.aef.widget.START_REFRESH_IMAGE_REQUEST";
		public const string StopRefreshImageIntent = "com.sonyericsson.extras.aef.widget.STOP_REFRESH_IMAGE_REQUEST";
		public const string OnTouchIntent = "com.sonyericsson.extras.aef.widget.ONTOUCH";
		public const string ScheduledRefreshIntent = "com.sonyericsson.extras.aef.widget.SCHEDULED_REFRESH";
		public const string ImageUpdateIntent = "com.sonyericsson.extras.aef.widget.IMAGE_UPDATE";

		public const string ExtraWidgetImage = "widget_image";
		public const string ExtraTouchAction = "widget_touch_action";
		public const string ExtraX = "x_pos";
		public const string ExtraY = "y_pos";
		public const string ExtraRefreshKey = "refresh_key";

		public Context Context { get; protected set; }
		public string HostAppPackageName { get; protected set; }

		protected WidgetExtension(Context context, string hostAppPackageName)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			if (hostAppPackageName == null)
			{
				throw new ArgumentNullException("hostAppPackageName");
			}
			Context = context;
			HostAppPackageName = hostAppPackageName;
		}

		public abstract void OnStartRefresh();

		public abstract void OnStopRefresh();

		/// <summary>
		/// Called when a refresh set with ScheduleRefresh is due.
		/// </summary>
		public abstract void OnScheduledRefresh();

		public abstract void OnTouch(TouchAction type, int x, int y);

		/// <summary>
		/// Sends the bitmap to the host app as the widget's new image.
		/// </summary>
		protected void ShowBitmap(Bitmap bitmap)
		{
			Intent intent = new Intent(ImageUpdateIntent);
			intent.PutExtra(ExtraWidgetImage, bitmap);
			SendToHostApp(intent);
		}

		/// <summary>
		/// Sets an alarm that brings the service a scheduled-refresh intent for this widget at
		/// refreshTime; a newer schedule replaces the pending one.
		/// </summary>
		protected void ScheduleRefresh(long refreshTime, string refreshKey)
		{
			AlarmManager alarmManager = (AlarmManager)Context.GetSystemService(Context.AlarmService);
			alarmManager.Set(AlarmType.Rtc, refreshTime, GetScheduledRefreshIntent(refreshKey));
		}

		protected void CancelScheduledRefresh(string refreshKey)
		{
			AlarmManager alarmManager = (AlarmManager)Context.GetSystemService(Context.AlarmService);
			alarmManager.Cancel(GetScheduledRefreshIntent(refreshKey));
		}

		private PendingIntent GetScheduledRefreshIntent(string refreshKey)
		{
			Intent intent = new Intent(ScheduledRefreshIntent);
			intent.SetClass(Context, Context.GetType());
			intent.PutExtra(Aef.Registration.Intents.ExtraAhaPackageName, HostAppPackageName);
			intent.PutExtra(ExtraRefreshKey, refreshKey);
			return PendingIntent.GetService(Context, 0, intent, PendingIntentFlags.UpdateCurrent);
		}

		/// <summary>
		/// Names this package and targets only the host package, as AccessorySensor does.
		/// </summary>
		protected void SendToHostApp(Intent intent)
		{
			intent.PutExtra(Aef.Control.Intents.ExtraAeaPackageName, Context.PackageName);
			intent.SetPackage(HostAppPackageName);
			Context.SendBroadcast(intent, Aef.Registration.HostAppPermission);
		}
	}
}

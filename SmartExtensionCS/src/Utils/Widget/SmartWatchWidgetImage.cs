using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace SmartExtensionCS.Utils.Widget
{
	/// <summary>
	/// The widget image: a frame with the source icon and the unread badge around the inner area.
	/// The plain image shows Text in the inner area; a subclass fills it with its own views.
	/// </summary>
	public class SmartWatchWidgetImage
	{
		/// <summary>
		/// InnerLayoutResId of the plain image, whose inner area is one text view; 0 leaves the
		/// inner area to a subclass.
		/// </summary>
		protected const int TextInnerLayout = -1;

		protected ViewGroup root_;
		protected LinearLayout l_l;

		private TextView text_;
		private ImageView icon_;
		private TextView badge_;
		private Bitmap iconBitmap_;
		private NotificationWidgetEvent widgetEvent_;

		public Context Context { get; protected set; }

		protected int InnerLayoutResId { get; set; }

		public string Text { get; set; }

		public int BadgeCount { get; set; }

		/// <summary>
		/// Assigning an event draws it, so the layout must exist first.
		/// </summary>
		public NotificationWidgetEvent WidgetEvent
		{
			get { return widgetEvent_; }
			set
			{
				widgetEvent_ = value;
				Draw();
			}
		}

		public int OuterWidth
		{
			get { return SmartExtensionDeviceData.Instance.SmartWatch.WidgetOuterWidth; }
		}

		public int OuterHeight
		{
			get { return SmartExtensionDeviceData.Instance.SmartWatch.WidgetOuterHeight; }
		}

		public int InnerWidth
		{
			get { return SmartExtensionDeviceData.Instance.SmartWatch.WidgetInnerWidth; }
		}

		public int InnerHeight
		{
			get { return SmartExtensionDeviceData.Instance.SmartWatch.WidgetInnerHeight; }
		}

		public SmartWatchWidgetImage(Context context)
		{
			Context = context;
			InnerLayoutResId = TextInnerLayout;
		}

		public void SetIconByResourceId(int resourceId)
		{
			SetIconByUri(ExtensionUtils.GetUriString(Context, resourceId));
		}

		public void SetIconByUri(string uri)
		{
			iconBitmap_ = ExtensionUtils.GetBitmapFromUri(Context, uri);
		}

		/// <summary>
		/// Builds the frame into root_ and the inner area into l_l, creating either when a
		/// subclass has not set it.
		/// </summary>
		protected virtual void CreateDefultLayout()
		{
			SmartExtensionDeviceData.SmartWatchDeviceData sd = SmartExtensionDeviceData.Instance.SmartWatch;
			if (root_ == null)
			{
				root_ = new LinearLayout(Context);
				root_.LayoutParameters = new ViewGroup.LayoutParams(OuterWidth, OuterHeight);
			}

			ImageView frame = new ImageView(Context);
			frame.SetImageBitmap(sd.WidgetFrameImage);
			root_.AddView(frame);

			if (l_l == null)
			{
				l_l = new LinearLayout(Context);
			}
			root_.AddView(l_l, new ViewGroup.LayoutParams(InnerWidth, InnerHeight));
			if (InnerLayoutResId != 0)
			{
				text_ = new AefTextView(Context, null);
				text_.SetTextColor(sd.TextColorWhite);
				text_.TextSize = sd.WidgetTextTextSize;
				l_l.AddView(text_);
			}

			icon_ = new ImageView(Context);
			root_.AddView(icon_);

			ImageView badgeBg = new ImageView(Context);
			badgeBg.SetImageBitmap(sd.BadgeCounterImage);
			root_.AddView(badgeBg);
			badge_ = new AefTextView(Context, null);
			badge_.SetTextColor(sd.TextColorWhite);
			badge_.TextSize = sd.WidgetBadgeTextSize;
			root_.AddView(badge_);
		}

		/// <summary>
		/// Puts the content into the inner area: Text for the plain image.
		/// </summary>
		protected virtual void Draw()
		{
			if (text_ != null)
			{
				text_.Text = Text;
			}
		}

		/// <summary>
		/// A new bitmap of the outer size with the views drawn into it; the badge shows only a
		/// count above 0.
		/// </summary>
		public Bitmap Bitmap
		{
			get
			{
				if (root_ == null)
				{
					CreateDefultLayout();
					Draw();
				}
				icon_.SetImageBitmap(iconBitmap_);
				badge_.Text = BadgeCount > 0 ? BadgeCount.ToString() : "";

				Bitmap bitmap = Bitmap.CreateBitmap(OuterWidth, OuterHeight, Bitmap.Config.Argb8888);
				root_.Draw(new Canvas(bitmap));
				return bitmap;
			}
		}
	}
}

/*
 * Builds a SmartWatch widget image for one notification event, with a full-size profile picture
 * behind the time, title and name texts. The constructor builds the view tree in code, with
 * InnerLayoutResId set to 0, then stores the badge count and the event; Draw fills the views from
 * WidgetEvent. Sizes, colors and the text background bitmap come from the shared SmartWatch device
 * data.
 */
using System;

using Android.OS;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content.Res;
using Android.Util;

using SmartExtensionCS.Utils.Notification;


namespace SmartExtensionCS.Utils.Widget
{
	public class SmartWatchNotificationWidgetImage : SmartWatchWidgetImage
    {
		private ImageView widgetBg;
		private ImageView textBg;
		private AefTextView textTime;
		private AefTextView textTitle;
		private AefTextView textName;

		public SmartWatchNotificationWidgetImage(Context context, NotificationWidgetEvent e) : base(context)
        {
			InnerLayoutResId = 0;
			// The layout is built before WidgetEvent is set, so it does not depend on the event.
			CreateDefultLayout();
			
			BadgeCount = e.Count;
			WidgetEvent = e;
		}
		
		/// <summary>
		/// Any exception is logged and leaves a partly drawn image; a null Name leaves the name blank.
		/// </summary>
		protected override void Draw ()
		{
            try
            {
            // ProfileImage does a lookup on each read, so it is read once here; without an image
            // the background stays empty and the text strip stays hidden.
            Bitmap img = WidgetEvent.ProfileImage;
			if (img != null)
			{
				widgetBg.SetImageBitmap(img);
				textBg.Visibility = ViewStates.Visible;
			}

			textTitle.Text = WidgetEvent.Title;
			textTime.Text = ExtensionUtils.GetFormattedTime(WidgetEvent.Time);
			textName.Text = WidgetEvent.Name;
            }
            catch (Exception e)
            {
                if (Dbg.DEBUG)
                {
                    Dbg.Error(e.ToString());
                }
            }
		}
		
		protected override void CreateDefultLayout ()
		{
			SmartExtensionDeviceData.SmartWatchDeviceData sd = SmartExtensionDeviceData.Instance.SmartWatch;
			// The root uses OuterWidth by OuterHeight, while the inner relative layout below uses
			// InnerWidth by InnerHeight.
			root_ = new LinearLayout(Context);
			root_.LayoutParameters = new ViewGroup.LayoutParams(OuterWidth, OuterHeight);

            // l_l is set before the base layout code runs, and r_l is added to it at the end.
            l_l = new LinearLayout(Context);
            base.CreateDefultLayout();
			
			RelativeLayout r_l = new RelativeLayout(Context);
			r_l.LayoutParameters = new ViewGroup.LayoutParams(InnerWidth, InnerHeight);

			widgetBg = new ImageView(Context);
			widgetBg.SetScaleType(ImageView.ScaleType.FitXy);
		    r_l.AddView(widgetBg);

			textBg = new ImageView(Context);
			RelativeLayout.LayoutParams rlp = new RelativeLayout.LayoutParams(sd.WidgetTextBackgroundWidth, sd.WidgetTextBackgroundHeight);
	        // The parent rules pass r_l's unset Id (-1), which is also RelativeLayout.True.
	        rlp.AddRule(LayoutRules.AlignParentBottom, r_l.Id);
			textBg.SetImageBitmap(sd.TextBgImage);
			textBg.SetScaleType(ImageView.ScaleType.FitEnd);
			// Hidden until Draw finds a profile image.
			textBg.Visibility = ViewStates.Gone;
			r_l.AddView(textBg, rlp);

			textTime = new AefTextView(Context, null);
			// Ids 1 and 2 let the title and name rules below refer to the time and title views.
			textTime.Id = 1;
			rlp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			rlp.AddRule(LayoutRules.AlignParentBottom, r_l.Id);
			rlp.AddRule(LayoutRules.AlignParentLeft, r_l.Id);
            rlp.LeftMargin = 3;
			textTime.SetTextColor(sd.TextColorGray);
			textTime.TextSize = sd.WidgetTimeTextSize;
			r_l.AddView(textTime, rlp);

			textTitle = new AefTextView(Context, null);
			textTitle.Id = 2;
			rlp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			rlp.AddRule(LayoutRules.AlignLeft, textTime.Id);
			rlp.AddRule(LayoutRules.AlignBottom, textTime.Id);
            // Aligning bottoms and adding a 16 pixel bottom margin lifts the title above the time;
            // the name uses 17 above the title, stacking the three texts upward.
            rlp.BottomMargin = 16;
			textTitle.SetTextColor(sd.TextColorWhite);
			textTitle.TextSize = sd.TextSizeSmall;
			r_l.AddView(textTitle, rlp);

			textName = new AefTextView(Context, null);
			rlp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			rlp.AddRule(LayoutRules.AlignLeft, textTime.Id);
			rlp.AddRule(LayoutRules.AlignBottom, textTitle.Id);
            rlp.BottomMargin = 17;
			textName.SetTextColor(sd.TextColorWhite);
			textName.TextSize = sd.TextSizeNormal;
			r_l.AddView(textName, rlp);

			l_l.AddView(r_l);
		}
    }
}

/*
 * Holds one shared, lazily created set of SmartWatch layout values: control and widget sizes in
 * pixels, text sizes, text colors and bitmap slots. The SmartWatch constructor fills every number
 * and color with defaults, while the bitmap properties start as null and stay so until assigned.
 * Widget code reads these values through Instance.SmartWatch, so a change made there is seen by
 * every later reader.
 */
using Android.Graphics;

namespace SmartExtensionCS {
	public class SmartExtensionDeviceData {
		private static SmartExtensionDeviceData instance_;
		private SmartExtensionDeviceData()
		{			
			SmartWatch = new SmartWatchDeviceData();
		}

		public static SmartExtensionDeviceData Instance{
			get{
				// The first read of Instance builds the object; later reads return that same one.
				if(instance_ == null)
				{
					instance_ = new SmartExtensionDeviceData();
				}
				return instance_;
			}
		}

		public SmartWatchDeviceData SmartWatch { get; protected set; }

		public class SmartWatchDeviceData {

			public SmartWatchDeviceData()
			{
				HeadSetProfile = new HeadSetPro();
				ControlWidth = 128;
				ControlHeight = 128;

				WidgetOuterWidth = 128;
				WidgetOuterHeight = 110;

				WidgetInnerWidth = 92;
				WidgetInnerHeight = 92;

				// The width is copied as a number here, so later changes to WidgetInnerWidth do
				// not move it.
				WidgetTextBackgroundWidth = WidgetInnerWidth;
				WidgetTextBackgroundHeight = 60;

				TextSizeNormal = 14;
				TextSizeSmall = 12;
				// Same copy rule: the widget text sizes take 14 and 12 now and do not follow later
				// edits of TextSizeNormal or TextSizeSmall.
				WidgetNameTextSize = TextSizeNormal;
				WidgetTimeTextSize = TextSizeSmall;
				WidgetTextTextSize = TextSizeSmall;
				WidgetBadgeTextSize = 14;
				// Color arguments are red, green, blue and alpha; alpha 255 is fully opaque.
				TextColorGray = new Color(230, 230, 230, 255);
				TextColorOrange = new Color(240, 131, 45, 255);
				TextColorWhite = Color.White;
			}

			public HeadSetPro HeadSetProfile { get; protected set; }
			public int ControlWidth {get;set;}
			public int ControlHeight {get;set;}

			public int WidgetOuterWidth {get;set;}
			public int WidgetOuterHeight {get;set;}

			public int WidgetInnerWidth {get;set;}
			public int WidgetInnerHeight {get;set;}
			
			public int WidgetTextBackgroundWidth {get;set;}
			public int WidgetTextBackgroundHeight {get;set;}

			public int TextSizeNormal {get;set;}
			public int TextSizeSmall {get;set;}

			public int WidgetNameTextSize {get;set;}
			public int WidgetTimeTextSize {get;set;}
			public int WidgetTextTextSize {get;set;}
			public int WidgetBadgeTextSize {get;set;}

			public Color TextColorGray {get;set;}
			public Color TextColorOrange {get;set;}
			public Color TextColorWhite {get;set;}

			public Bitmap BadgeCounterImage {get;set;}
			public Bitmap WidgetFrameImage {get;set;}
			public Bitmap TextBgImage {get;set;}

			public class HeadSetPro {
				public HeadSetPro(int textsize, int controlwidth, int controlheight) {
					Set(textsize, controlwidth, controlheight);
				}
				/// <summary>
				/// The default headset profile is text size 14 on a 128 by 36 control.
				/// </summary>
				public HeadSetPro(): this(14, 128, 36) {}

				public Bitmap CancelIconImage {get;set;}
				public Bitmap FocusXsIconImage {get;set;}
				public Bitmap OkIconImage {get;set;}

				public int TextSize {get;set;}
				public int ControlWidth {get;set;}
				public int ControlHeight {get;set;}

				public void Set(int textsize, int controlwidth, int controlheight) {
					TextSize = textsize;
					ControlWidth = controlwidth;
					ControlHeight = controlheight;
				}
			}
		}
	}
}

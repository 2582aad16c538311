using Android.Graphics;

namespace SmartExtensionCS.Utils.Constants
{
	/// <summary>
	/// Fixed areas of the SmartWatch screens, derived from SmartExtensionDeviceData.
	/// </summary>
	public class SmartWatchConst
	{
		/// <summary>
		/// The widget's inner image area, centred in the outer widget: 92x92 inside 128x110 gives
		/// (18, 9) to (110, 101).
		/// </summary>
		public static Rect ActiveWidgetTouchArea
		{
			get {
				SmartExtensionDeviceData.SmartWatchDeviceData sd = SmartExtensionDeviceData.Instance.SmartWatch;
				int left = (sd.WidgetOuterWidth - sd.WidgetInnerWidth) / 2;
				int top = (sd.WidgetOuterHeight - sd.WidgetInnerHeight) / 2;
				return new Rect(left, top, left + sd.WidgetInnerWidth, top + sd.WidgetInnerHeight);
			}
		}
	}
}

using Android.Content;
using Android.Util;
using Android.Widget;

namespace SmartExtensionCS.Utils.Widget
{
	/// <summary>
	/// The text view of the widget images.
	/// </summary>
	public class AefTextView : TextView
	{
		public AefTextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}
}

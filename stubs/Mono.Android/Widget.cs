// Part of the stand-in for the Android platform (Mono.Android): Android.Widget — layouts, image and text views, toasts.
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
	}

	public enum LayoutRules
	{
		AlignLeft = 5, AlignBottom = 8, AlignParentLeft = 9, AlignParentBottom = 12,
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }

		/// <summary>Layout params with rules; the rules are not kept.</summary>
		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int w, int h) : base(w, h) { }

			public void AddRule(LayoutRules verb, int anchor) { }
		}
	}

	/// <summary>Shows a bitmap: Draw draws it, if set.</summary>
	public class ImageView : View
	{
		public enum ScaleType { FitXy = 1, FitEnd = 4 }

		private Bitmap bitmap;

		public ImageView(Context context) : base(context) { }

		public void SetImageBitmap(Bitmap bm) => bitmap = bm;
		public void SetScaleType(ScaleType scaleType) { }

		protected override void OnDraw(Canvas canvas)
		{
			if (bitmap != null) canvas.DrawBitmap(bitmap, 0, 0, null);
		}
	}

	/// <summary>Shows a text: Draw draws it, when not empty, with a TextPaint of its size and colour.</summary>
	public class TextView : View
	{
		public TextView(Context context, IAttributeSet attrs) : base(context) { }

		public string Text { get; set; }
		public float TextSize { get; set; } = 14f;
		public int CurrentTextColor { get; private set; } = Color.Black;

		public void SetTextColor(Color color) => CurrentTextColor = color;

		protected override void OnDraw(Canvas canvas)
		{
			if (string.IsNullOrEmpty(Text)) return;
			var paint = new TextPaint { TextSize = TextSize, Color = new Color(CurrentTextColor) };
			canvas.DrawText(Text, 0, TextSize, paint);
		}
	}

	public enum ToastLength { Short = 0 }

	/// <summary>A short message: Show records it in Phone.Toasts and prints "Toast: text".</summary>
	public class Toast
	{
		private readonly Context context;

		private Toast(Context context, string text)
		{
			this.context = context;
			Text = text;
		}

		public string Text { get; }

		public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context, context.GetString(resId));

		public void Show()
		{
			context.Phone.Toasts.Add(Text);
			context.Phone.Print("Toast: " + Text);
		}
	}
}

// Part of the stand-in for the Android platform (Mono.Android): Android.Widget — layouts, image and text views, toasts.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0, Vertical = 1 }

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public Orientation Orientation { get; set; } = Orientation.Horizontal;
	}

	public enum LayoutRules
	{
		LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7,
		AlignBottom = 8, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12,
		CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15,
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }

		/// <summary>Layout params with rules: each rule and its anchor id are kept.</summary>
		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int w, int h) : base(w, h) { }

			/// <summary>Stand-in only: the rules added, with their anchors.</summary>
			public IDictionary<LayoutRules, int> Rules { get; } = new Dictionary<LayoutRules, int>();

			public void AddRule(LayoutRules verb, int anchor) => Rules[verb] = anchor;
		}
	}

	/// <summary>Shows a bitmap: Draw draws it, if set.</summary>
	public class ImageView : View
	{
		public enum ScaleType { Matrix, FitXy, FitStart, FitCenter, FitEnd, Center, CenterCrop, CenterInside }

		private Bitmap bitmap;
		private ScaleType scaleType = ScaleType.FitCenter;

		public ImageView(Context context) : base(context) { }

		public void SetImageBitmap(Bitmap bm) => bitmap = bm;
		public void SetScaleType(ScaleType scaleType) => this.scaleType = scaleType;
		public ScaleType GetScaleType() => scaleType;

		protected override void OnDraw(Canvas canvas)
		{
			if (bitmap != null) canvas.DrawBitmap(bitmap, 0, 0, null);
		}
	}

	/// <summary>Shows a text: Draw draws it, when not empty, with a TextPaint of its size and colour.</summary>
	public class TextView : View
	{
		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context) { }

		public string Text { get; set; }
		public float TextSize { get; set; } = 14f;
		public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Left;
		public int CurrentTextColor { get; private set; } = Color.Black;

		public void SetTextColor(Color color) => CurrentTextColor = color;

		protected override void OnDraw(Canvas canvas)
		{
			if (string.IsNullOrEmpty(Text)) return;
			var paint = new TextPaint { TextSize = TextSize, Color = new Color(CurrentTextColor) };
			canvas.DrawText(Text, 0, TextSize, paint);
		}
	}

	public enum ToastLength { Short = 0, Long = 1 }

	/// <summary>A short message: Show records it in Phone.Toasts and prints "Toast: text".</summary>
	public class Toast
	{
		private readonly Context context;

		private Toast(Context context, string text, ToastLength duration)
		{
			this.context = context;
			Text = text;
			Duration = duration;
		}

		public string Text { get; }
		public ToastLength Duration { get; }

		public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context, context.GetString(resId), duration);
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text, duration);

		public void Show()
		{
			context.Phone.Toasts.Add(Text);
			context.Phone.Print("Toast: " + Text);
		}
	}
}

// Part of the stand-in for the Android platform (Mono.Android): Android.Views — views that draw onto a canvas; layout is kept, not computed.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Gone = 8 }

	/// <summary>A view. Draw does nothing when it is not Visible; otherwise it calls OnDraw, then DispatchDraw for children.</summary>
	public class View
	{
		public View(Context context) { }

		/// <summary>-1 (View.NO_ID) until set.</summary>
		public int Id { get; set; } = -1;
		public ViewStates Visibility { get; set; } = ViewStates.Visible;
		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		public virtual void Draw(Canvas canvas)
		{
			if (Visibility != ViewStates.Visible) return;
			OnDraw(canvas);
			DispatchDraw(canvas);
		}

		/// <summary>Draws the view's own content; a plain view has none.</summary>
		protected virtual void OnDraw(Canvas canvas) { }
		/// <summary>Draws the children; a plain view has none.</summary>
		protected virtual void DispatchDraw(Canvas canvas) { }
	}

	/// <summary>A view holding children, drawn in the order they were added.</summary>
	public class ViewGroup : View
	{
		private readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context) { }

		public void AddView(View child) => children.Add(child);
		public void AddView(View child, LayoutParams @params)
		{
			child.LayoutParameters = @params;
			AddView(child);
		}

		protected override void DispatchDraw(Canvas canvas)
		{
			foreach (View child in children.ToArray())
			{
				if (child.Visibility == ViewStates.Visible) child.Draw(canvas);
			}
		}

		public class LayoutParams
		{
			public const int WrapContent = -2;

			public LayoutParams(int width, int height) { }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }

			public int LeftMargin { get; set; }
			public int BottomMargin { get; set; }
		}
	}
}

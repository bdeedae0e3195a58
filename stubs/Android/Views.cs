// Stand-in for Mono.Android's Android.Views, Android.Widget and Android.Graphics (not served here): views with ids and a background colour, the search view, colours.
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int r, int g, int b, int a)
		{
			R = (byte)r;
			G = (byte)g;
			B = (byte)b;
			A = (byte)a;
		}

		public byte R { get; }
		public byte G { get; }
		public byte B { get; }
		public byte A { get; }

		public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
	}
}

namespace Android.Views
{
	public class View
	{
		readonly List<View> _children = new List<View>();

		public View(Context context)
		{
			Context = context;
		}

		internal Context Context { get; }
		internal int Id { get; set; }
		internal Graphics.Color? Background { get; private set; }

		public Resources Resources => Context.Resources;

		internal void AddView(View child) => _children.Add(child);

		/// <summary>This view or the first descendant with the id; null if none (or id 0).</summary>
		public View FindViewById(int id)
		{
			if (id == 0)
				return null;
			if (Id == id)
				return this;
			foreach (var c in _children)
			{
				var found = c.FindViewById(id);
				if (found != null)
					return found;
			}
			return null;
		}

		public void SetBackgroundColor(Graphics.Color color) => Background = color;
	}
}

namespace Android.Widget
{
	/// <summary>The search box: a plate (android:id/search_plate) holding the text.</summary>
	public class SearchView : Views.View
	{
		public SearchView(Context context) : base(context)
		{
			Plate = new Views.View(context) { Id = Resources.Define("android:id/search_plate") };
			AddView(Plate);
		}

		internal Views.View Plate { get; }
		internal string Query { get; set; }
	}
}

// Stand-in for Xamarin.Forms.Platform.Android (not served here): the activity the app derives from, the search-bar renderer base, and Color.ToAndroid.
using System;
using Xamarin.Forms.Internals;
using AActivity = Android.App.Activity;
using AContext = Android.Content.Context;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;
using ASearchView = Android.Widget.SearchView;

namespace Xamarin.Forms.Platform.Android
{
	/// <summary>The activity a Forms app's MainActivity derives from.</summary>
	public class FormsAppCompatActivity : AActivity
	{
		/// <summary>Sets the app as Application.Current, sends its start and shows its MainPage on the phone's screen.</summary>
		protected void LoadApplication(Application application)
		{
			if (application == null)
				throw new ArgumentNullException(nameof(application));
			Application.Current = application;
			PhoneScreen.Attach(this, application);
			application.SendStart();
			PhoneScreen.Current.SyncPages();
		}
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	/// <summary>Renders a SearchBar as Android's SearchView (the screen shows its text and plate).</summary>
	public class SearchBarRenderer : AView, IRegisterable
	{
		public SearchBarRenderer(AContext context) : base(context)
		{
		}

		public SearchBar Element { get; private set; }
		public ASearchView Control { get; private set; }

		public void SetElement(VisualElement element)
		{
			var old = Element;
			Element = (SearchBar)element;
			OnElementChanged(new ElementChangedEventArgs<SearchBar>(old, Element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
		{
			if (e.NewElement != null && Control == null)
				Control = new ASearchView(Context);
		}

		internal string PlateBackground => Control?.Plate.Background?.ToString();
	}

	public static class ColorExtensions
	{
		public static AColor ToAndroid(this Color self)
		{
			return new AColor((int)(255 * self.R), (int)(255 * self.G), (int)(255 * self.B), (int)(255 * self.A));
		}
	}
}

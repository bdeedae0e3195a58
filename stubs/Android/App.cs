// Stand-in for Mono.Android's Android.App (not served here): the application context, Activity and its attribute.
using System;
using Android.Content;
using Android.OS;

namespace Android.App
{
	/// <summary>The running application; <see cref="Context"/> is the process-wide application context.</summary>
	public class Application : Context
	{
		static readonly Application s_app = new Application();

		public static Context Context => s_app;
	}

	/// <summary>A screen of the app. The phone (the launcher) creates it and calls OnCreate as Android does.</summary>
	public class Activity : Context
	{
		internal bool Created { get; private set; }

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
			Created = true;
		}
	}

	/// <summary>Marks an activity; the phone starts the one with MainLauncher = true.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
	}
}

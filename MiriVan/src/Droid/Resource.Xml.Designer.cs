namespace MiriVan.Droid
{
	/// <summary>
	///  Holds references to resources
	/// </summary>
	public partial class Resource
	{
		public partial class Xml
		{
			// aapt resource value: 0x7f120000
			public const int image_share_filepaths = 2131755008;

			// aapt resource value: 0x7f120001
			public const int standalone_badge = 2131755009;

			// aapt resource value: 0x7f120002
			public const int standalone_badge_gravity_bottom_end = 2131755010;

			// aapt resource value: 0x7f120003
			public const int standalone_badge_gravity_bottom_start = 2131755011;

			// aapt resource value: 0x7f120004
			public const int standalone_badge_gravity_top_start = 2131755012;

			// aapt resource value: 0x7f120005
			public const int standalone_badge_offset = 2131755013;

			// aapt resource value: 0x7f120006
			public const int xamarin_essentials_fileprovider_file_paths = 2131755014;

			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Xml()
			{
			}
		}
	}

	public partial class Resource
	{
		public partial class Styleable
		{

			private Styleable()
			{
			}
		}
	}
}

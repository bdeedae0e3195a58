#pragma warning disable 1591

namespace MiriVan.Droid {
	
	
	/// <summary>
	///  The resource class for the Android resource files located within the Resources folder (i.e. anim/##.xml, drawable/##.xml, mipmap/##.xml, values/##.xml, etc)
	///  Android team constraints prevent usage of the 'R' name and instead reflection has to be used to access the Resources
	/// </summary>
	public partial class Resource {
		private Resource() {
		}
		
		public partial class Style {
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591

/*
 * Defines a popup page whose layout comes from its XAML markup, which is compiled at build time.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views.PopUps {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddSundriesPopUp : PopupPage {
        public AddSundriesPopUp() {
			// Builds the controls declared in the XAML, so they don't exist before this call runs.
			this.InitializeComponent();
        }
    }
}

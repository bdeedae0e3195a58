/*
 * Builds a child page for sending internal feedback; it shows the returned message once feedback
 * is sent, then resets the app to a new main page.
 */
namespace MiriVan.Views
{
	/// <summary>
	/// Class InternalReviewPage.
	/// </summary>
	
	public partial class InternalReviewPage : BasePage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InternalReviewPage"/> class.
		/// </summary>
		public InternalReviewPage (MiriVan.ViewModels.EXAppViewModel appViewModel) 
		: base (new MiriVan.Models.BasePageData {
			BackToRoot = false, 
			IsChild = true,
			BasePageViewModel = appViewModel,
			HideBasket = true
		})
		{
			InitializeComponent ();

			// The editor's background is the theme text colour with its alpha scaled to a tenth.
			Editor.BackgroundColor = MiriVan.Services.Constants.AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.10);

			MiriVan.ViewModels.InternalReviewViewModel vm = new MiriVan.ViewModels.InternalReviewViewModel(appViewModel);

			BindingContext = vm;
			// The header binds to the app view model rather than inheriting the review view model.
			HeaderGrid.BindingContext = appViewModel;

			vm.FeedbackSent += async (sender, e) =>
			{
				MiriVan.Models.BoolPlusString retVal = e;

				await MiriVan.Views.PopUps.ToastPopUpService.Toast(retVal.Message, 5000);

				// This runs after the toast call completes, and replacing MainPage drops the
				// current navigation stack.
				Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage (new MiriVan.Views.MainPage(appViewModel,  false)); 
			};
		}
	}
}

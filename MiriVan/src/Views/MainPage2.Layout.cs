/*
 * Builds the page in code: a hidden, auto-height title row above a scroll view wrapping the main
 * grid, then hands that grid to the base page.
 */
using System;
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.Views.PopUps;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlertPopup = MiriVan.Views.PopUps.AlertPopup;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage2 : BasePage
    {
        PageTitle PageTitle;
        Grid MainGrid;

        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            PageTitle = new PageTitle
            {
                IsVisible = false
            };

            MainGrid = new Grid();

            var scrollView = new SafeScrollView
            {
                Content = MainGrid
            };
            Grid.SetRow(scrollView, 1);

            var rootGrid = new Grid
            {
                RowSpacing = 0
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.Children.Add(PageTitle);
            rootGrid.Children.Add(scrollView);

            BasePageContent.Add(rootGrid);
        }

        /// <summary>
        /// An async void event handler that asks the view model for data again.
        /// </summary>
        private async void ReloadData(object s, EventArgs ea)
        {
            await ViewModel.GetData("", true);
        }
    }
}

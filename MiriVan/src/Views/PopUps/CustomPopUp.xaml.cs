/*
 * Shows a numbered image in a popup and lets the user page through images by swiping. The
 * constructor turns the image name into the page number in `CurrentPage`, and each swipe changes
 * that number and reloads the image named by it. Tapping closes the popup.
 */
using System;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Animations.Base;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Views.PopUps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPopUp : PopupPage
    {
       
        int CurrentPage;
       
        public CustomPopUp(string image)
        {

            InitializeComponent();
            // `int.Parse` throws on a non-numeric name, so the name must be digits, such as "3".
            CurrentPage = int.Parse(image);
            Img.Source = image;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Fits the image to the full allocated width on every layout pass.
            Img.WidthRequest = width;
        }

        void PageClicked(System.Object sender, System.EventArgs e)
        {
            {
                // Removes the top popup with animation. The returned task is not awaited.
                PopupNavigation.Instance.PopAsync(true);
               
            }
        }

        void PageSwiped(System.Object sender, Xamarin.Forms.SwipedEventArgs e)
        {
            
            if (e.Direction == SwipeDirection.Right)
            {
                // A right swipe goes back. For example, page 3 becomes "2", and page 1 stays
                // unchanged.
                if (CurrentPage > 1)
                {
                    
                    CurrentPage--;
                    Img.Source = CurrentPage.ToString();
                }
            }
            else if(e.Direction == SwipeDirection.Left)
            {
                // A left swipe moves forward, stopping at 16.
                if(CurrentPage<16)
                {
                    CurrentPage++;
                    Img.Source = CurrentPage.ToString();
                }
            }
        }
    }
}

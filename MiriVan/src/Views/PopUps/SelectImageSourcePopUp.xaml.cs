/*
 * Presents a bottom sheet with three buttons and reports which one ended it as an integer code.
 * The constructor sets a slide animation, builds the buttons and lays them out. The camera and
 * browse handlers store 1 or 2 in Action before closing, while cancel leaves it at its default of
 * 0. Completed is raised from OnDisappearing with that code, so any dismissal without a camera or
 * browse tap also reports 0.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using MiriVan.Controls;
using static MiriVan.Services.Constants;

namespace MiriVan.Views.PopUps
{
    public class SelectImageSourcePopUp : PopupPage
    {
        /// <summary>
        /// Receives 1 for camera, 2 for browse, or 0 otherwise, always with a null sender.
        /// </summary>
        public EventHandler<int> Completed;

        private int Action;

        public SelectImageSourcePopUp()
        {
            // Slides in from the bottom in 200 ms and out in 150 ms, both at linear speed, with
            // the background animated as well.
            Animation = new Rg.Plugins.Popup.Animations.MoveAnimation()
            {
                DurationIn = 200, DurationOut = 150, PositionIn = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Bottom,
                PositionOut = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Bottom, HasBackgroundAnimation = true,
                EasingIn = Easing.Linear, EasingOut = Easing.Linear
            };


            PancakeButton cameraBtn = new PancakeButton()
            {
                Text = "Open camera",
                Padding = 5,
                BackgroundColor = AppConstants.GetColors().Button,
                ContentColor = AppConstants.GetColors().TextOnButton,
                CornerRadius = 5
            };
            cameraBtn.Clicked += (s, e) =>
            {
                // Action must be set before Close, since the code is read only when the page
                // disappears.
                Action = 1;
                Close();
            };

            PancakeButton browseBtn = new PancakeButton()
            {
                Text = "Browse photos",
                Padding = 5,
                BackgroundColor = AppConstants.GetColors().Button,
                ContentColor = AppConstants.GetColors().TextOnButton,
                CornerRadius = 5
            };
            browseBtn.Clicked += (s, e) =>
            {
                Action = 2;
                Close();
            };

            PancakeButton cancelBtn = new PancakeButton()
            {
                Text = "Cancel",
                Padding = 5,
                BackgroundColor = AppConstants.GetColors().Button,
                ContentColor = AppConstants.GetColors().TextOnButton,
                CornerRadius = 5
            };
            cancelBtn.Clicked += (s, e) => { Close(); };

            // VerticalOptions End pins the sheet to the bottom of the screen. Only the top corners
            // are rounded, and the bottom padding is doubled to 20.
            Content = new Xamarin.Forms.PancakeView.PancakeView()
            {
                BackgroundColor = AppConstants.GetColors().Background,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(10, 10, 10, 20),
                CornerRadius = new CornerRadius(5, 5, 0, 0),
                Content = new Grid()
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    RowSpacing = 20,
                    RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition() { Height = GridLength.Auto },
                        new RowDefinition() { Height = GridLength.Auto },
                        new RowDefinition() { Height = GridLength.Auto }
                    },
                    Children =
                    {
                        {cameraBtn, 0,0},
                        {browseBtn, 0,1},
                        {cancelBtn, 0,2}
                    }
                }
            };
        }

        private void Close()
        {
            // The pop is started but not awaited, so click handlers return at once and the result
            // arrives later through OnDisappearing.
            PopupNavigation.Instance.PopAsync(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            Completed?.Invoke(null, Action);
        }
    }
}

/*
 * Code-behind for a page where the signed-in user edits personal details, changes a profile photo
 * and can request deletion of their account. The constructor wires the page to a
 * MyDetailsViewModel and subscribes to its events, so the view model drives popups and focus
 * changes through callbacks rather than direct calls. These callbacks are action results,
 * retrieved address lists, client changes and forget-me requests. Photo changes go from the edit
 * tap through an optional source-choice popup into HandleImageUpload, which reads the photo into
 * bytes and passes them to the view model. Entry Completed handlers chain keyboard focus down the
 * form from first name to postcode.
 */
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using MiriVan.ViewModels;
using MiriVan.Views.PopUps;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
    public partial class MyDetailsPage : BasePage
    {
        MyDetailsViewModel ViewModel;
        public MyDetailsPage(EXAppViewModel basePageViewModel)
            : base(new BasePageData { BasePageViewModel = basePageViewModel, HideBasket = true, IsChild = true, BackToRoot = false })
        {
            InitializeComponent();

            DisplayMessage();

            // Per-account styling tweaks keyed on App.AccountCode; other account codes keep the
            // XAML defaults.
            if (App.AccountCode == "leo001")
            {
                SubmitBtn.BackgroundColor = Color.Transparent;
                SubmitBtn.TextSize = 10;
            }

            if (App.AccountCode == "cre001")
            {
                UserBgView.BackgroundColor = AppConstants.GetColors().Button;
                PencilBgView.BackgroundColor = AppConstants.GetColors().Button;
            }

            // The view model must exist before CheckImage and the event subscriptions below, since
            // both dereference ViewModel and ViewModel.Base.
            BindingContext = ViewModel = new MyDetailsViewModel(basePageViewModel);

            // The header binds to the shared base view model rather than the page's own view
            // model.
            HeaderGrid.BindingContext = ViewModel.Base;

            CheckImage();

            ViewModel.Action += (s, e) =>
            {
                DisplayAction(e);
            };

            ViewModel.AddressesRetrieved += (s, e) =>
            {
                AddressesRetrieved(e);
            };

            // Re-evaluates the avatar whenever the base client changes, so the photo or
            // placeholder stays in sync after an upload.
            ViewModel.Base.ClientChanged += (s, e) =>
            {
                CheckImage();
            };

            ViewModel.GetForgetMeConfirmation += (s, e) =>
            {
                ConfirmForgetMe();
            };

            // For the reg001 account, the birthday label is shown only while DOB still equals the
            // fixed value compared here.
            if (App.AccountCode == "reg001" && ViewModel.DOB == new DateTime(1900, 1, 1))
            {
                RegBdayLabel.IsVisible = true;
            }
        }

        /// <summary>
        /// Shows a confirmation popup; account deletion runs only from its Confirmed handler, and
        /// the push itself is not awaited.
        /// </summary>
        private void ConfirmForgetMe()
        {
            var popUp = new ConfirmPopUp("All you data with us will be deleted permanently. Are you sure to continue?", "Yes, delete my account", "Cancel");
            popUp.Confirmed += async (s, e) => await ViewModel.ExecuteForgetMe();
            
            PopupNavigation.Instance.PushAsync(popUp);
        }

        /// <summary>
        /// Shows exactly one of the user image and the placeholder, based on HasClientImage.
        /// </summary>
        private void CheckImage()
        {
            if (ViewModel.Base.HasClientImage)
            {
                ImgUser.IsVisible = true;
                ImgUser.Source = ViewModel.Base.ClientImage;
                ImgPlaceholder.IsVisible = false;
            }
            else
            {
                ImgPlaceholder.IsVisible = true;
                ImgUser.IsVisible = false;
            }
        }

        /// <summary>
        /// Lets the user choose from the retrieved addresses. A null result from the popup leaves
        /// the form unchanged; otherwise only the first two address lines are copied into the view
        /// model.
        /// </summary>
        private void AddressesRetrieved(AddressList e)
        {
            var popUp = new SelectAddressPopUp(e);
            popUp.Completed += (s, ea) =>
            {
                if (ea != null)
                {
                    ViewModel.AddressLine1 = ea.Address1;
                    ViewModel.AddressLine2 = ea.Address2;
                }
            };

            PopupNavigation.Instance.PushAsync(popUp);
        }

        /// <summary>
        /// Each Completed handler moves focus to the next field, ending at the postcode entry,
        /// whose handler does nothing.
        /// </summary>
        private void FirstnameCompleted(object s, EventArgs e) => LastnameEntry.Focus();
        private void LastnameCompleted(object s, EventArgs e) => UsernameEntry.Focus();
        private void UsernameCompleted(object s, EventArgs e) => MobileEntry.Focus();
        private void MobileCompleted(object s, EventArgs e) => DobPicker.Focus();
        private void DobSelected(object s, EventArgs e) => Address1Entry.Focus();
        private void Address1Completed(object s, EventArgs e) => Address2Entry.Focus();
        private void Address2Completed(object s, EventArgs e) => TownEntry.Focus();
        private void TownCompleted(object s, EventArgs e) => CountyEntry.Focus();
        private void CountyCompleted(object s, EventArgs e) => PostCodeEntry.Focus();
        private void PostCodeCompleted(object s, EventArgs e)
        {

        }

        /// <summary>
        /// On iOS this goes straight to picking an existing photo (action 2). Elsewhere the popup
        /// lets the user choose, and its Completed value is passed through as the action.
        /// </summary>
        private async void EditImgTapped(object s, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                await HandleImageUpload(2);
            }
            else
            {
                var popUp = new SelectImageSourcePopUp();
                popUp.Completed += async (sender, action) =>
                {
                    await HandleImageUpload(action);
                };

                await PopupNavigation.Instance.PushAsync(popUp);
            }
        }

        /// <summary>
        /// Opens the link from the base view model's core settings with the system launcher,
        /// without awaiting the result.
        /// </summary>
        private void TermsTapped(object s, EventArgs e)
        {
            Launcher.OpenAsync(ViewModel.Base.CoreData.Settings.TermsAndConditionsLink);
        }

        private void PrivacyTapped(object s, EventArgs e)
        {
            Launcher.OpenAsync(ViewModel.Base.CoreData.Settings.PrivacyPolicyLink);
        }

        /// <summary>
        /// Nothing is shown for a null or empty message, so callers can pass a result message
        /// unconditionally.
        /// </summary>
        private async void DisplayMessage(string message = null)
        {
            if (!string.IsNullOrEmpty(message))
            {
                await PopupNavigation.Instance.PushAsync(new AlertPopup(message, "Ok"));
            }
        }

        /// <summary>
        /// The message is shown first. Only on failure is focus moved to the field named by
        /// FieldType, while NONE pops the navigation stack back to its root.
        /// </summary>
        private void DisplayAction(LoginFormActionArgs args)
        {
            DisplayMessage(args.Message);

            if (!args.Success)
            {
                switch (args.FieldType)
                {
                    case LoginFormFieldType.NONE:
                        Navigation.PopToRootAsync();
                        break;
                    case LoginFormFieldType.Firstname:
                        FirstnameEntry.Focus();
                        break;
                    case LoginFormFieldType.Lastname:
                        LastnameEntry.Focus();
                        break;
                    case LoginFormFieldType.Username:
                        UsernameEntry.Focus();
                        break;
                    case LoginFormFieldType.Mobile:
                        MobileEntry.Focus();
                        break;
                    case LoginFormFieldType.Password:
                        PostCodeEntry.Focus();
                        break;
                    case LoginFormFieldType.ConfirmPassword:
                        break;
                    default:
                        break;

                }
            }
        }

        /// <summary>
        /// Action 1 captures a new photo with the camera, and action 2 picks one from the device.
        /// Any other value does nothing.
        /// </summary>
        private async Task HandleImageUpload(int action)
        {
            FileResult pic;
            if (action == 1)
            {
                try
                {
                    await Task.Delay(10);
                    pic = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions() { Title = "Please capture a photo" });

                    // A cancelled capture returns null. Throwing here routes that case into the
                    // catch, where the exception's default message is displayed.
                    if (pic == null) throw new Exception();

                    Stream stream = await pic.OpenReadAsync();
                    byte[] byteArray;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The whole photo is buffered in memory so UploadImage receives a complete
                        // byte array together with the file name.
                        stream.CopyTo(ms);
                        byteArray = ms.ToArray();
                    }

                    await ViewModel.UploadImage(pic.FileName, byteArray);
                }
                catch (Exception ex)
                {
                    // Any failure, including permission or camera errors, is reported as an alert
                    // instead of escaping this async method.
                    DisplayMessage(ex.Message);
                }
            }
            else if (action == 2)
            {
                try
                {
                    await Task.Delay(10);
                    pic = await MediaPicker.PickPhotoAsync(new MediaPickerOptions() { Title = "Please select a photo" });

                    // A cancelled pick is turned into an exception the same way as a cancelled
                    // capture above.
                    if (pic == null) throw new Exception();

                    var stream = await pic.OpenReadAsync();
                    byte[] byteArray;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        stream.CopyTo(ms);
                        byteArray = ms.ToArray();
                    }

                    await ViewModel.UploadImage(pic.FileName, byteArray);
                }
                catch (Exception ex)
                {
                    DisplayMessage(ex.Message);
                }
            }
        }
    }
}

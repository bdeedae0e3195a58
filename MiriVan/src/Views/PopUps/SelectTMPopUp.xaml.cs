/*
 * Shows a popup that lists team members, one row each with name, price, duration and image, and
 * reports which one the user taps. It can be used in two ways. In the default mode the constructor
 * fills the list at once and each tap raises Completed. In forced mode the caller awaits
 * GetTeamMember, which builds the list, pushes the popup and completes a task with the first
 * tapped member's ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views.PopUps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectTMPopUp : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Raised with a null sender and the tapped member just before the popup is popped.
        /// </summary>
        public EventHandler<TeamMember> Completed;
        List<TeamMember> TeamMembers;
        /// <summary>
        /// Created only in forced mode; it makes GetTeamMember's task finish on the first tap.
        /// </summary>
        TaskCompletionSource<string> TeamMemberIDSelected;

        public SelectTMPopUp(List<TeamMember> teamMembers, bool forced = false)
        {
            InitializeComponent();
            TeamMembers = teamMembers;

            // With forced false the list is built immediately without a service name; with forced
            // true nothing is shown until GetTeamMember is called.
            if (!forced)
                DisplayContents(null);
            else TeamMemberIDSelected = new TaskCompletionSource<string>();

            if (App.AccountCode == "rhb003")
                MainView.Margin = new Thickness(0, 150, 0, 0);
        }

        /// <summary>
        /// Puts a title in row 0 and members from row 1 on, pushes this popup animated, and returns
        /// a task that resolves to the tapped member's TeamMemberID.
        /// </summary>
        public Task<string> GetTeamMember(string serviceName)
        {
            MainGrid.Children.Clear();

            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            MainGrid.Children.Add(new Controls.PageTitle { Text = "Choose a team member for" + Environment.NewLine + serviceName }, 0, 0);

            foreach (var tm in TeamMembers)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var teamMemberView = new Controls.TeamMemberView
                {
                    Margin = new Thickness(10, 0, 10, 0),
                    Name = App.AccountCode == "zap001" ? tm.NickName : tm.FirstName,
                    Price = tm.FormattedPrice,
                    Duration = tm.Duration,
                    ImgSource = tm.HasImage ? tm.Imageurl : (string)Application.Current.Resources["LogoSq"]
                };

                teamMemberView.Clicked += async (sender, e) =>
                {
                    // TrySetResult fails once the task is already set, so only the first tap
                    // raises Completed and pops the popup.
                    if (!TeamMemberIDSelected.TrySetResult(tm.TeamMemberID)) return;
                    await TMSelected(tm);
                };

                // Each row holds exactly one child, so the current child count is the next free
                // row index.
                MainGrid.Children.Add(teamMemberView, 0, MainGrid.Children.Count);

                // A 1-unit separator row goes between members but not after the last one.
                if (tm != TeamMembers.Last())
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = 1 });
                    MainGrid.Children.Add(new BoxView { HeightRequest = 1, Margin = new Thickness(10, 0), HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.5) }, 0, MainGrid.Children.Count);
                }
            }

            // The push is not awaited, so the task is returned while the popup is still appearing.
            global::Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(this, true);
            return TeamMemberIDSelected.Task;
        }

        /// <summary>
        /// Builds the list starting at row 0 and sets the separate title label; members with
        /// TeamMemberID "0" are flagged as IsAnyTM.
        /// </summary>
        void DisplayContents(string serviceName = null)
        {
            MainGrid.Children.Clear();
            // With no service name the title is just "Choose a team member".
            title.Text = "Choose a team member" + (!string.IsNullOrEmpty(serviceName) ? " for " + serviceName : "");

            foreach (var tm in TeamMembers)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var teamMemberView = new Controls.TeamMemberView
                {
                    Margin = new Thickness(10, 0, 10, 0),
                    IsAnyTM = tm.TeamMemberID == "0",
                    Name = App.AccountCode == "zap001" ? tm.NickName : tm.FirstName,
                    Price = tm.FormattedPrice,
                    Duration = tm.Duration,
                    ImgSource = tm.HasImage ? tm.Imageurl : (string)Application.Current.Resources["LogoSq"]
                };

                teamMemberView.Clicked += async (sender, e) =>
                {
                    await TMSelected(tm);
                };

                MainGrid.Children.Add(teamMemberView, 0, MainGrid.Children.Count);

                if (tm != TeamMembers.Last())
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = 1 });
                    MainGrid.Children.Add(new BoxView { HeightRequest = 1, Margin = new Thickness(10, 0), HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.5) }, 0, MainGrid.Children.Count);
                }
            }
        }

        async Task TMSelected(TeamMember teamMember)
        {
            Completed?.Invoke(null, teamMember);

            // Pops the topmost popup in the stack.
            await PopupNavigation.Instance.PopAsync();
        }
    }
}

/*
 * Shows a popup listing services from which the user picks a mandatory one, in one of two modes.
 * Without forced, the constructor builds the list at once and the caller learns the pick only
 * through Completed. With forced, nothing is built until GetTeamMember runs; it fills the grid,
 * pushes the popup itself and returns a task that completes with the picked ServiceId. In both
 * modes a tap goes through ServiceSelected, which raises Completed and then closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiriVan.Controls;
using static MiriVan.Services.Constants;
using MiriVan.Models;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views.PopUps;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelectMandatoryServicePopUp 
{
    public EventHandler<APIService> Completed;
    List<APIService> Services;
    /// <summary>
    /// Created only in forced mode, so GetTeamMember depends on the constructor having been called
    /// with forced set to true.
    /// </summary>
    private TaskCompletionSource<string> ServiceIDSelected;
    public SelectMandatoryServicePopUp (List<APIService> services,bool forced = false)
	{
		InitializeComponent ();
        Services = services;
        if(!forced)
            DisplayContents();
        else
        ServiceIDSelected = new TaskCompletionSource<string>();
    }

    public Task<string> GetTeamMember(string serviceName)
    {
        MainGrid.Children.Clear();
       
        // Adds one Auto row ahead of the per-service rows.
        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
        title.Text = "Choose a mandatory service for"+Environment.NewLine+serviceName;
        
        foreach (var service in Services)
        {
            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            PopupServiceView PR = new PopupServiceView()
            {
                Margin = new Thickness(10, 0),
                Name = service.Service,
                Price = service.DefaultPrice,
                Duration = service.ServiceDescription
            };
            PR.Clicked += async (sender, e) =>
            {
                // The result may be set only once per instance; a later tap before the pop finishes
                // is ignored, so the task resolves with the first pick.
                if (!ServiceIDSelected.TrySetResult(service.ServiceId))
                    return;
                await ServiceSelected(service);
            };

            // Using the current child count as the row index keeps children and rows aligned, with
            // items and separators alternating down the single column.
            MainGrid.Children.Add(PR, 0, MainGrid.Children.Count);
            // The reference check against the last element leaves out the separator after the
            // final item.
            if(service != this.Services.Last())
            {
                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = 1 });
                MainGrid.Children.Add(new BoxView()//this creates the border
                {
                    HeightRequest = 1,
                    Margin = new Thickness(10, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.5)
                }, 0,
                MainGrid.Children.Count);
            }
        }
        // The push is not awaited, so the returned task is pending while the popup is shown and
        // resolves on the first tap.
        PopupNavigation.Instance.PushAsync(this);
        return ServiceIDSelected.Task;
    }

    private void DisplayContents(string serviceName = null)
    {
        MainGrid.Children.Clear();
       
        title.Text = "Choose a mandatory service to complete your choice";
        
        foreach (var service in Services)
        {
            // Entries that are null or have an empty ServiceId get no row.
            if(service != null && !string.IsNullOrEmpty(service.ServiceId))
            {
                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                PopupServiceView PR = new PopupServiceView()
                {
                    Margin = new Thickness(10, 0),
                    Name = service.Service,
                    Price = service.DefaultPrice.StartsWith("0") ? "" : $"From {AppConstants.GetCurrency()}{service.DefaultPrice}",
                    Duration = service.ServiceDescription
                };
                PR.Clicked += async (sender, e) =>
                {
                    await ServiceSelected(service);
                };

                MainGrid.Children.Add(PR, 0, MainGrid.Children.Count);
                if(service != this.Services.Last())
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = 1 });
                    MainGrid.Children.Add(new BoxView()//this creates the border
                    {
                        HeightRequest = 1,
                        Margin = new Thickness(10, 0),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.5)
                    }, 0,
                    MainGrid.Children.Count);
                }
            }
        }
    }
   
    private async Task ServiceSelected(APIService service)
    {
        // Completed is invoked with a null sender before the pop, so handlers run while the popup
        // is still on the stack.
        Completed?.Invoke(null, service);

        // Pops the top popup with animation.
        await PopupNavigation.Instance.PopAsync(true);
    }
}

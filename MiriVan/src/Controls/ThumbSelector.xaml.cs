/*
 * Runs a thumbs-up and thumbs-down pair where tapping toggles one thumb and turns the other one
 * off. The tap's parameter tells the handler which thumb was tapped. ThumbSelected is raised only
 * once per instance, on the first tap, carrying true for up and false for down. After that, taps
 * only swap the images.
 */
using FFImageLoading.Forms;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThumbSelector : Grid
    {
        public EventHandler<bool> ThumbSelected;

        bool UpSelected;
        bool DownSelected;
        /// <summary>
        /// Becomes true after the first tap and stays true, so ThumbSelected never fires again.
        /// </summary>
        bool ResultSent;
        public ThumbSelector()
        {
            InitializeComponent();
            UpSelected = false;
            DownSelected = false;
            ResultSent = false;
        }

        void ThumbTapped(object sender, EventArgs eventArgs)
        {
            // The cast assumes the handler is wired only to tap gestures. A parameter other than
            // "up" or "down" does nothing.
            TappedEventArgs tap = (TappedEventArgs)eventArgs;
            if ((string)tap.Parameter == "up")
            {
                if (UpSelected)
                {
                    UpImage.Source = "thmb_up_s";
                    UpSelected = false;
                }
                else
                {
                    UpImage.Source = "thmb_up_selected";
                    UpSelected = true;
                    // Selecting one thumb clears the other, so at most one is ever selected.
                    if (DownSelected)
                    {
                        DownImage.Source = "thmb_dwn_s";
                        DownSelected = false;
                    }
                }
                // This check also runs when a tap unselects a thumb. If the very first tap were an
                // unselect, true would still be sent.
                if (!ResultSent)
                {
                    ThumbSelected?.Invoke(null, true);
                    ResultSent = true;
                }
            }

            if ((string)tap.Parameter == "down")
            {
                if (DownSelected)
                {
                    DownImage.Source = "thmb_dwn_s";
                    DownSelected = false;
                }
                else
                {
                    DownImage.Source = "thmb_dwn_selected";
                    DownSelected = true;
                    if (UpSelected)
                    {
                        UpImage.Source = "thmb_up_s";
                        UpSelected = false;
                    }
                }
                if (!ResultSent)
                {
                    ThumbSelected?.Invoke(null, false);
                    ResultSent = true;
                }
            }
            
        }
    }
}

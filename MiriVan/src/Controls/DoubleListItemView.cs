/*
 * Builds one tappable list tile from a DoubleListItemViewModel and a base size, choosing
 * dimensions, colours, image kind and caption from App.AccountCode and App.IsJALMETRAApp. A fixed
 * set of account codes gets the isDiamond layout, with padding and a caption bar over an image.
 * Other codes get an image or the app logo, with a caption bar whose visibility depends on Image
 * and Title. Children added to one grid cell overlap, later ones drawn on top. A tap plays a short
 * press animation and then raises Clicked and the item's ItemClicked, but only while Active is
 * true.
 */
using System;
using static MiriVan.Services.Constants;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Controls
{
    public class DoubleListItemView : PancakeView
    {
        /// <summary>
        /// Raised after the press animation, with a null sender and the item's Title as the
        /// argument, before item.ItemClicked runs.
        /// </summary>
        public EventHandler<string> Clicked;
        /// <summary>
        /// Checked at the start of every tap and set true here; setting it false makes later taps
        /// do nothing, with no animation and no events.
        /// </summary>
        public bool Active;

        public DoubleListItemView (DoubleListItemViewModel item, double size)
        {
            Active = true;
            // True only for the listed account codes and never in the JALMETRA app; it drives the
            // 10-unit shrink, the padding, some colours and the whole first layout branch below.
            var isDiamond = (App.AccountCode == "leo001" || App.AccountCode == "tay002" || App.AccountCode == "tri003" || App.AccountCode == "tom002" || App.AccountCode == "gol001" || App.AccountCode == "coc001" || App.AccountCode == "nva001") && !App.IsJALMETRAApp;

            if (isDiamond)
			{
                // Inner content is built from the reduced size, while WidthRequest adds the 10
                // back: for size 100 the tile is 100 wide and its image uses 90, with 5 units of
                // padding on each side except for coc001.
                size -= 10;
            }

            // Height adds 25 to the image area for sak003 outside JALMETRA and for codes starting
            // with hob; with size 100 that is 166 and 91. Other codes, every diamond code
            // included, use size itself, so a diamond tile at size 100 is 90 high and 100 wide.
            HeightRequest = App.AccountCode == "sak003" && !App.IsJALMETRAApp ? size * 1.41 + 25 : (App.AccountCode.StartsWith("hob") ? size * 0.66 + 25 : (size));
            WidthRequest = isDiamond ? size + 10 : size;
            CornerRadius = new CornerRadius(1);
            // With the anchor at the top edge and ScaleY at 0, the tile starts with zero height
            // and stays invisible until other code scales it up from the top.
            AnchorY = 0;
            ScaleY= 0;
            Padding = isDiamond && App.AccountCode != "coc001" ? new Thickness(5) : new Thickness(0);
            // The first matching branch wins, so order matters: tay002 and tri003 are diamond
            // codes but get Button from an earlier branch, while tom002 reaches the diamond branch
            // first and gets TextOnPrimary rather than Transparent.
            BackgroundColor = App.AccountCode == "sak003" ? Color.FromHex("#D1CCBD") :
                (App.AccountCode == "phs002" || App.AccountCode == "lps002" ? AppConstants.GetColors().Button :
                (App.AccountCode == "bla003" || App.AccountCode == "sbk001" || App.AccountCode == "tay002" || App.AccountCode == "tri003" || App.AccountCode == "cre001" || App.AccountCode == "dud001" || App.AccountCode == "sjo001" || App.AccountCode == "hmb001" || App.AccountCode == "zen004" || App.AccountCode == "olo001" ? AppConstants.GetColors().Button :
                (App.AccountCode == "tbe002" || App.AccountCode == "spi005" ? AppConstants.GetColors().Background :
                (isDiamond ? AppConstants.GetColors().TextOnPrimary :
                (App.AccountCode == "hgl001" || App.AccountCode == "tom002" ? Color.Transparent :
                (App.AccountCode == "spo002" || App.AccountCode == "cbr002" || App.AccountCode == "ihb001" || App.AccountCode == "ble001" || App.AccountCode == "dem001" || App.AccountCode == "sal008" || App.AccountCode == "fdh001" || App.AccountCode == "iwb001" ? AppConstants.GetColors().Primary :
                (App.AccountCode == "gtb002" ? AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.1) : AppConstants.GetColors().TextOnBackground)))))));

            // Replaces every background colour chosen above whenever the JALMETRA app is running.
            if (App.IsJALMETRAApp)
            {
                BackgroundColor = AppConstants.GetColors().TextOnBackground;
			}

            if (isDiamond)
			{
                Grid g = new Grid();

                // Any image name containing LOGO_SQ is drawn as a tinted logo; anything else is
                // loaded as a cached image filling the full square, cropped by AspectFill.
                if (item.Image.Contains("LOGO_SQ"))
                {
                    // The negative top margin lifts the logo 10 units inside a box 20 units
                    // smaller than size; the tint is Primary for coc001, nva001 and tri003 and
                    // Button otherwise.
                    g.Children.Add(new TintedImage { Margin = new Thickness(0,-10,0,0), HeightRequest = size- 20,WidthRequest = size - 20, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, Source = item.Image, Aspect = Aspect.AspectFit, ShouldTint = true, 
                        Colour = App.AccountCode == "coc001" || App.AccountCode == "nva001" || App.AccountCode == "tri003" ? AppConstants.GetColors().Primary : AppConstants.GetColors().Button }, 0, 0);

                    if (App.AccountCode == "tri003")
                    {
                        // Added after the logo in the same cell, so this full-size box is drawn
                        // above it.
                        g.Children.Add(new BoxView { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = AppConstants.GetColors().TextOnPrimary, HeightRequest = size, WidthRequest = size }, 0 ,0);
					}
                }
                else
                {
                    g.Children.Add(new CachedImage { HeightRequest = size, WidthRequest = size, Source = item.Image, Aspect = Aspect.AspectFill }, 0, 0);
                }

                // Only an Image exactly equal to GIFTCARD_SQ skips the caption bar and gets a bare
                // label pushed 30 units down instead.
                if (item.Image != "GIFTCARD_SQ")
				{
                     // EndAndExpand pins the 70%-opacity caption bar to the bottom of the cell,
                     // and the -1 bottom margin extends it one unit past that edge.
                     g.Children.Add(new StackLayout { BackgroundColor = App.AccountCode == "coc001" || App.AccountCode == "nva001"  ? AppConstants.GetColors().Background.MultiplyAlpha(0.7) : AppConstants.GetColors().Button.MultiplyAlpha(0.7) , Margin = new Thickness(0,0,0,-1), VerticalOptions = LayoutOptions.EndAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Children =
                         {
                             new Label { Text = item.Title.Trim(), Margin = new Thickness(1), VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center,  TextColor = App.AccountCode == "coc001" ? AppConstants.GetColors().TextOnBackground : (App.AccountCode == "tri003" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnPrimary) },
                        }
                     }, 0, 0);
				}
                else
				{
                     g.Children.Add(new Label { Text = item.Title.Trim(), Margin = new Thickness(0,30,0,0), VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center,  TextColor = App.AccountCode == "tri003"  ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnPrimary }, App.AccountCode.StartsWith("hob") ? 1 : 0, 0);

                }

                Content = g;
			}
            else
            {
                // Leaves 25 units under the image for the caption unless the caption is hidden:
                // with size 120, a normal tile gets 95, an image starting with a digit or an empty
                // Title gets 120, hob codes get 79.2 and a sak003 gift image 169.2.
                Grid g = new Grid
				{
                    HeightRequest = App.AccountCode == "sak003" && !string.IsNullOrEmpty(item.Image) && item.Image.Contains("GIFT") && !App.IsJALMETRAApp ? size*1.41 : (((!string.IsNullOrEmpty(item.Image) && "0123456789".Contains(item.Image[0])) || string.IsNullOrEmpty(item.Title)) ? size : (App.AccountCode.StartsWith("hob") ? size*0.66 : (size - 25))),
                    WidthRequest = size,
                    Padding = new Thickness(0)
				};

                if (!string.IsNullOrEmpty(item.Image))
                {
                    // Remote URLs, named special images, names starting with a digit and the
                    // listed accounts are shown as untinted cached images; Image[0] cannot fail
                    // here because emptiness was checked just above.
                    if (item.Image.StartsWith("http") || item.Image == "FAV" || item.Image.Contains("GIFTCARD") || item.Image.StartsWith("GC_") || item.Image.Contains("SERVICE") || item.Image.Contains("MYSALON") || item.Image == "ANYTM" || "0123456789".Contains(item.Image[0]) ||
                        App.AccountCode == "kkh001" || App.AccountCode == "hgl001"  || App.AccountCode == "gtb002" || App.AccountCode == "bes001" || App.AccountCode == "tay002" || App.AccountCode == "tri003")
                    {
                        // Repeats the grid height formula without the empty checks, since Image is
                        // known to be non-empty here, so the image matches the grid's height.
                        g.Children.Add(new CachedImage { HeightRequest = App.AccountCode == "sak003" && item.Image.Contains("GIFT") && !App.IsJALMETRAApp ? size*1.41 : (("0123456789".Contains(item.Image[0]) || string.IsNullOrEmpty(item.Title)) ? size : (App.AccountCode.StartsWith("hob") ? size*0.66 : (size - 25))),
                                                          WidthRequest = size, Source = item.Image, Aspect = Aspect.AspectFit }, 0, 0);
                    }
                    else
                    {
                        // These accounts keep the image's own colours; the others are tinted,
                        // except mlh002, jac002 and iwb001, where ShouldTint is false.
                        if (App.AccountCode == "tbe002" || App.AccountCode == "fdh001" || App.AccountCode == "rhb003" || App.AccountCode == "spi005" || App.AccountCode == "lps002")
					    {

                            g.Children.Add(new TintedImage { VerticalOptions = LayoutOptions.Center, HeightRequest = App.AccountCode == "gry001" ? size - 60 : size - 35, Source = item.Image, Aspect = Aspect.AspectFit, Margin = new Thickness(10, 10, 10, 10), ShouldTint = false }, 0, 0);
                        }
                        else
						{
                            // Tint is TextOnPrimary for tva001, ihb001 and ygh001 outside
                            // JALMETRA, Button for his001 and dem001, and Background otherwise.
                            g.Children.Add(new TintedImage { VerticalOptions = LayoutOptions.Center, HeightRequest = App.AccountCode == "gry001" ? size - 60 : size - 35, Source = item.Image, Aspect = Aspect.AspectFit, Margin = new Thickness(10, 10, 10, 10), Colour = (App.AccountCode == "tva001" || App.AccountCode == "ihb001"|| App.AccountCode == "ygh001") && !App.IsJALMETRAApp? AppConstants.GetColors().TextOnPrimary : (App.AccountCode=="his001" || App.AccountCode == "dem001" ? AppConstants.GetColors().Button : AppConstants.GetColors().Background),
                                ShouldTint = App.AccountCode != "mlh002" && App.AccountCode != "jac002" && App.AccountCode != "iwb001"  }, 0, 0);
						}
                    }
                }
                else
                {
                    // With no Image the Logo application resource is shown instead; the as cast
                    // yields null if that resource is not a string.
                    g.Children.Add(new TintedImage { VerticalOptions = LayoutOptions.Center, HeightRequest = size - 35, Source = Application.Current.Resources["Logo"] as string, Aspect = Aspect.AspectFit, Margin = new Thickness(10,10,10,0), Colour = App.AccountCode == "tva001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().Background, ShouldTint = false,
                        BackgroundColor = App.AccountCode == "leo001" ? AppConstants.GetColors().Primary : Color.Transparent }, 0, 0);
                }

                // Caption bar colour, again first match wins. The bar below uses it at full
                // opacity for zen004 and hob codes and at 70% otherwise, and sits in column 1
                // instead of 0 for hob codes. It is hidden for digit-first images and an empty
                // Title, the same cases where the grid takes the full size.
                var c = App.AccountCode == "sak003" ? Color.FromHex("#D1CCBD") : (App.AccountCode == "hgl001" ? Color.Transparent : (App.AccountCode == "sbk001" || App.AccountCode == "tay002" || App.AccountCode == "tri003"  || App.AccountCode == "sjo001" || App.AccountCode == "ihb001" || App.AccountCode == "zen004" || App.AccountCode == "tbe002" || App.AccountCode == "olo001" ||  App.AccountCode == "lps002" ? AppConstants.GetColors().Button : (App.AccountCode == "sal008" || App.AccountCode == "iwb001" ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnBackground)));

                    // Both the digit check and the "GC_" check are skipped when Image is null or
                    // empty.
                    g.Children.Add(new StackLayout { BackgroundColor = App.AccountCode == "zen004" || App.AccountCode.StartsWith("hob") ? c : c.MultiplyAlpha(0.7), VerticalOptions = LayoutOptions.EndAndExpand, IsVisible = ((!string.IsNullOrEmpty(item.Image) && "0123456789".Contains(item.Image[0])) || (!string.IsNullOrEmpty(item.Image) && item.Image.StartsWith("GC_")) || string.IsNullOrEmpty(item.Title) ? false : true), Children =
                        {
                            new Label { Text = item.Title.Trim().ToUpper(), Margin = new Thickness(0), VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, FontSize = App.AccountCode == "gry001" ? AppConstants.GetLabelFontSizes().Large - 2 : (App.AccountCode == "rhb003" ? AppConstants.GetLabelFontSizes().Medium + 3 : AppConstants.GetLabelFontSizes().Medium), TextColor = App.AccountCode == "sak003" ? Color.FromHex("#473729") : (App.AccountCode == "tva001" || App.AccountCode == "ihb001" ? AppConstants.GetColors().TextOnPrimary : (App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnBackground : AppConstants.GetColors().Background)) },
                        }
                }, App.AccountCode.StartsWith("hob") ? 1 : 0, 0);


                Content = g;
            }

           
            // A tap shrinks the tile to 96% and back over 65 ms each; both awaits finish before
            // Clicked and item.ItemClicked run, so handlers see the tile at full scale.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (s, e) => {
                if (Active)
                {
                    await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                    await this.ScaleTo(1, 65, Easing.CubicInOut);
                    // Active is read only when the tap starts, so clearing it during the roughly
                    // 130 ms animation does not stop these calls.
                    Clicked?.Invoke(null, item.Title);
                    item.ItemClicked?.Invoke();
                }
            };
            GestureRecognizers.Add(tapGestureRecognizer);
        }
    }
}

/*
 * Shows a customer's loyalty in one of two modes fixed at construction: stamp cards from the view
 * model's salon loyalty data, or a points balance with extra blocks chosen by App.AccountCode. The
 * view model reports progress through StateChanged, and SetState turns each new state into a
 * spinner, an error message or a queued DrawData call. DrawData rebuilds MainGrid's children and
 * awaits each grow animation in turn. OnAppearing either asks for data with GetData, leaving
 * drawing to a later Success state, or calls DrawData at once. In cards mode a scanned code goes
 * to the view model, and data reloads once the result alert is accepted.
 */
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using MiriVan.ViewModels;
using MiriVan.Views.PopUps;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;

namespace MiriVan.Views;

public partial class LoyaltyPage : BasePage
{
    /// <summary>
    /// Created in the constructor and used as the BindingContext. Its StateChanged event drives
    /// SetState, and its Base supplies the client, booking and settings data that DrawData reads.
    /// </summary>
    private LoyaltyViewModel ViewModel;
    /// <summary>
    /// The last state SetState acted on. Because it starts at Unreached, the first Loading, Success
    /// or Error always gets through. An event that repeats the current state is ignored, so two
    /// Success events in a row draw only once.
    /// </summary>
    private PageStateType State = PageStateType.Unreached;
    /// <summary>
    /// Set once per instance. POINTS selects the balance layouts and LOYALTY the stamp cards. The
    /// mode also decides whether OnAppearing fetches data before anything is drawn.
    /// </summary>
    private readonly LoyaltyPageType PageType;

    /// <summary>
    /// Builds the page as a child page with the basket shown, then sets the header and scan button
    /// for the mode before binding the view model. The scan Clicked handler is attached only here,
    /// once per page, and only in cards mode outside reg001. In points mode the button is hidden;
    /// for reg001 in cards mode its visibility is not changed here.
    /// </summary>
    public LoyaltyPage(EXAppViewModel appViewModel, LoyaltyPageType type) : base
        (new BasePageData() { BackToRoot = false, BasePageViewModel = appViewModel, HideBasket = false, IsChild = true })
    {
        InitializeComponent();
        PageType = type;

        if (PageType == LoyaltyPageType.POINTS)
        {
            // In points mode the pull-to-refresh command gets "Points" as its parameter and the
            // title is blanked. Cards mode sets no parameter here.
            Refresh.CommandParameter = "Points";
            Title.Text = "";
            ScanBtn.IsVisible = false;
        }
        else
        {
            Title.Text = "Loyalty cards";

            // For reg001 no Clicked handler is attached in this constructor, and the button's
            // visibility is left untouched.
            if (App.AccountCode != "reg001")
            {
                ScanBtn.IsVisible = true;
                ScanBtn.Clicked += async (s, e) => await ScanClicked();
            }
        }

        // ViewModel is created before StateChanged is subscribed, so a state raised while the view
        // model is being constructed never reaches SetState. The header grid binds to the shared
        // Base rather than to the page's view model.
        BindingContext = ViewModel = new LoyaltyViewModel(appViewModel);
        HeaderGrid.BindingContext = ViewModel.Base;
        ViewModel.StateChanged += SetState;

        // Every account except hab002 gets an info icon in the top-left cell of BsGrid that opens
        // the terms popup. The 30 by 30 layout around the 15 by 15 icon gives a tap area larger
        // than the icon itself.
        if (App.AccountCode != "hab002")
        {
            var termsStk = new StackLayout
            {
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                Children = {  
                            new TintedImage { 
                                Source = "info_crc",
                                HeightRequest = 15,
                                WidthRequest = 15,
                                Margin = new Thickness(0, 0, -5, 0),
                                Colour = AppConstants.GetColors().TextOnPrimary,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                            }
                           },
            };

            // Each tap shrinks the icon to 96% and back in two 65 ms steps before pushing the
            // popup, so the popup appears about 130 ms after the tap. The closing true asks the
            // popup navigation for an animated push.
            termsStk.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await termsStk.ScaleTo(0.96, 65, Easing.CubicInOut);
                    await termsStk.ScaleTo(1, 65, Easing.CubicInOut);
                    // The terms text is built from fixed lines joined with newlines, with a blank
                    // line after the heading. It is the same for every account that shows the
                    // icon.
                    await PopupNavigation.Instance.PushAsync(new AlertPopup($"Terms & Conditions:" + Environment.NewLine + Environment.NewLine +
                                                              "Loyalty can be redeemed for specified rewards or discounts." + Environment.NewLine +
                                                              "Stamps have no cash value and cannot be exchanged for cash." + Environment.NewLine +
                                                              "Loyalty may expire after a specified period if not redeemed." + Environment.NewLine +
                                                              "Management reserves the right to modify expiration policies with notice." + Environment.NewLine +
                                                              "We reserve the right to terminate or modify the loyalty card program at any time without prior notice." + Environment.NewLine +
                                                              "Participants will be notified of any changes to the loyalty card program, including modifications to these terms and conditions.", "Ok"), true);
                })
            });

            BsGrid.Children.Add(termsStk, 0, 0);
        }
    }

    /// <summary>
    /// Shows the spinner by calling SetState directly, scans with the ZXing mobile scanner, and
    /// sends the scanned text to the view model. Every path ends in the finally block with one
    /// alert: a success line, the result's own message, or an exception's message. These paths are
    /// a success, a null scan result and any thrown exception. Accepting the alert reloads through
    /// ViewModel.GetData. Loading was set here, so the spinner stays until the view model raises a
    /// different state.
    /// </summary>
    private async Task ScanClicked()
    {
        var message = "";

        try
        {
            // The sender is null because the page raises this state itself. If State is already
            // Loading, the call changes nothing.
            SetState(null, new BaseStateChangedEventArgs { State = PageStateType.Loading });

            var scanner = new MobileBarcodeScanner();
            var result = await scanner.Scan();

            if (result != null)
            {
                // A successful result gets a fixed confirmation. Otherwise the result's own
                // Message becomes the alert text.
                var res = await ViewModel.SendQRCode(result.Text);
                message = res.Success ? "Scanning successful" : res.Message;
            }
            else
            {
                // A null result is turned into an exception, so the catch supplies the alert text,
                // the same path as any other failure.
                throw new Exception("Scanning unsuccessful");
            }
        }
        catch (Exception e)
        {
            message = e.Message;
        }
        finally
        {
            var popup = new AlertPopup(message, "Ok");
            // The reload is tied to the Accepted event alone. The empty argument matches the one
            // OnAppearing passes.
            popup.Accepted += async (s, e) => await ViewModel.GetData("");
            await PopupNavigation.Instance.PushAsync(popup);
        }
    }

    /// <summary>
    /// Rebuilds MainGrid from data the view model already holds, awaiting each animation in turn,
    /// so a draw can take several hundred milliseconds. Any exception in the build is caught at the
    /// end and passed to SetState as Error, which replaces what was drawn so far unless the page is
    /// already in Error. stampsPerRow goes to every LoyaltyCardView; every call in this page uses
    /// the default of four.
    /// </summary>
    private async Task DrawData(int stampsPerRow = 4)
    {
        try
        {
            // Points mode draws the balance frame for every account, then appends account-specific
            // blocks below it, each in a new row. reg001 later clears all of this and draws its
            // own layout.
            if (PageType == LoyaltyPageType.POINTS)
            {
                // SetState's Success case may have just shown ScanBtn; every points-mode draw
                // hides it again.
                ScanBtn.IsVisible = false;

                MainGrid.Children.Clear();
                MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                MainGrid.RowSpacing = 0;

                // AnchorY 0 with ScaleY 0 keeps the frame collapsed onto its top edge until
                // ScaleYTo(1) grows it downwards over 300 ms. The background is Primary for cbr002
                // and shb001, a fixed hex colour for hab002, and TextOnBackground otherwise. The
                // labels use the Background colour. hab002 also gets a side margin of 90 instead
                // of 20.
                var pointsFrame = new Xamarin.Forms.PancakeView.PancakeView
                {
                    AnchorY = 0,
                    CornerRadius = 10,
                    BackgroundColor = App.AccountCode == "cbr002" || App.AccountCode == "shb001" ? AppConstants.GetColors().Primary :
                                      App.AccountCode == "hab002" ? Color.FromHex("#e0b713") : AppConstants.GetColors().TextOnBackground,
                    Margin = new Thickness(App.AccountCode == "hab002" ? 90 : 20, 15),
                    ScaleY = 0
                };
                var pointsStk = new StackLayout
                {
                    Margin = new Thickness(15),
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical,
                };

                var label1 = new DynamicLabel() { Text = "YOU HAVE", TextColor = AppConstants.GetColors().Background };
                // D3 zero-pads balances up to 999 to three digits, so 7 shows as 007 and 45 as
                // 045, while 1234 is shown as it is. The hob003 grid below repeats this rule.
                var pointsCount = new DynamicLabel() { Text = ViewModel.Base.Client.PointsBalance <= 999 ? ViewModel.Base.Client.PointsBalance.ToString("D3") :
                                                                                                           ViewModel.Base.Client.PointsBalance.ToString(), 
                                                       TextColor = AppConstants.GetColors().Background };
                // Only hab002 gets different wording on this third line; every other account shows
                // POINTS.
                var label2 = new DynamicLabel() { Text = App.AccountCode == "hab002" ? "LARK MILES" : "POINTS", TextColor = AppConstants.GetColors().Background };

                // hob003 gets pointsGrid as its content later. pointsStk is still filled below but
                // is never placed in the frame for that account.
                if(App.AccountCode != "hob003")
                    pointsFrame.Content = pointsStk;

                pointsStk.Children.Add(label1);
                pointsStk.Children.Add(pointsCount);
                pointsStk.Children.Add(label2);

                if (App.AccountCode == "lps002")
                {
                    // lps002 shows a money value of 0.03 per point, with two decimals and the
                    // current culture's group separators. For example, 250 points gives WORTH
                    // £7.50.
                    var pounds = ViewModel.Base.Client.PointsBalance * 0.03;
                    var poundsLabel = new DynamicLabel() { Text = $"WORTH £" + pounds.ToString("N2"), TextColor = AppConstants.GetColors().Background };
                    pointsStk.Children.Add(poundsLabel);
                }

                // shb001 adds one fixed line of text under the balance, with no computed value.
                if (App.AccountCode == "shb001")
                {
                    var poundsLabel = new DynamicLabel() { Text = $"For every 5000 ponits, you will receive £5", TextColor = AppConstants.GetColors().Background };
                    pointsStk.Children.Add(poundsLabel);
                }
                // The frame goes in row 0, and the draw waits for its 300 ms grow animation before
                // adding anything else. Extra blocks therefore appear only after the frame has
                // opened.
                MainGrid.Children.Add(pointsFrame, 0, 0);
                await pointsFrame.ScaleYTo(1, 300, Easing.SinOut);

                // For noc001, a title from the settings is placed in the next free row, and the
                // message label is added only when NocPointMessage is non-empty. Rows are indexed
                // by MainGrid.Children.Count, which equals the next row because each block is a
                // single child. With the frame in row 0, this layout lands in row 1.
                if (App.AccountCode == "noc001" & !string.IsNullOrEmpty(ViewModel.Base.CoreData.Settings.NocPointTitle))
                {
                    // Each appended block adds its own Auto row definition, so it takes only the
                    // height it needs.
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var layout = new StackLayout { Orientation = StackOrientation.Vertical, Margin = new Thickness(20, 30), VerticalOptions = LayoutOptions.EndAndExpand };

                    layout.Children.Add(new Label { Text = ViewModel.Base.CoreData.Settings.NocPointTitle, 
                                                    TextColor = AppConstants.GetColors().TextOnBackground, 
                                                    FontSize = AppConstants.GetLabelFontSizes().Large });

                    if (!string.IsNullOrEmpty(ViewModel.Base.CoreData.Settings.NocPointMessage))
                    {
                        layout.Children.Add(new Label
                        {
                            Text = ViewModel.Base.CoreData.Settings.NocPointMessage,
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontSize = AppConstants.GetLabelFontSizes().Medium
                        });
                    }

                    MainGrid.Children.Add(layout, 0, MainGrid.Children.Count);
                }
                // cbr002 appends a stacked block of headings, reward tiers and terms in row 1. All
                // of its text is fixed in code rather than taken from the settings.
                if (App.AccountCode == "cbr002")
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var layout = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Margin = new Thickness(20, 15)
                    };
                    layout.Children.Add(new Label
                    {
                        Text = "LOYALTY REWARDS",
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Large
                    });
                    layout.Children.Add(new Label
                    {
                        Text = "We want your experience with us to be special & your hair to look amazing. With that in mind we have designed a loyalty reward scheme for you to experience some of the treat services that we offer. With each visit you will receive points from your Cut & Finish or Colour service, these points will build up on your account which you can then redeem as a complimentary gift or use for money off selected items.",
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Medium
                    });
                    layout.Children.Add(new Label
                    {
                        Text = Environment.NewLine + "CURRENT REWARDS",
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Large
                    });
                    layout.Children.Add(new Label
                    {
                        Text = "60pts Complimentary Reconstructive Mask Treatment" + Environment.NewLine +
                               "80pts £5 Off A Kerastase Fusio Dose Treatment" + Environment.NewLine +
                               "100pts £5 Off the amazing Olaplex or K18 Bond Treatments" + Environment.NewLine +
                               "120pts A complimentary Therapeutic Head Massage & Treatment" + Environment.NewLine +
                               "120pts £5 Off Kerastase, Redken or Pureology Luxury Hair - care products(Min 2)" + Environment.NewLine +
                               "260pts 30 % Off One Colour Service" + Environment.NewLine +
                               "260pts 50 % Off A Ladies or Gents Cut & Finish",
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Medium,
                    });
                    layout.Children.Add(new Label
                    {
                        Text = Environment.NewLine + "TERMS",
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Large
                    });
                    layout.Children.Add(new Label
                    {
                        Text = "While stocks last & subject to availability. Not valid with any other offer or discount. Points are non-transferable & have no monetary value. Point accumulated may be reset after a period of notice. May be withdrawn at any time",
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Small,
                    });

                    MainGrid.Children.Add(layout, 0, MainGrid.Children.Count);
                    await pointsFrame.ScaleYTo(1, 300, Easing.SinOut);
                }

                // hab002 replaces the page title, keeps the frame visible and appends one label.
                // Its spans repeat a pattern: a bold tier heading, a regular description on a new
                // line, and a lone newline that leaves a blank line before the next tier.
                if (App.AccountCode == "hab002")
                {
                    Title.Text = "Lark miles";
                    pointsFrame.IsVisible = true;
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var gridStk = new StackLayout
                    {
                        Margin = new Thickness(20, 25),
                        Spacing = 80,
                        Orientation = StackOrientation.Vertical,
                    };

                    gridStk.Children.Add(new Label
                    {
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Medium + 2,
                        VerticalTextAlignment = TextAlignment.End,

                        FormattedText = new FormattedString
                        {
                            Spans =
                            {
                                new Span
                                {
                                    Text = "30 Lark Miles:",
                                    FontFamily = AppConstants.GetFonts().Bold
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "  15% off homecare",
                                    FontFamily = AppConstants.GetFonts().Regular
                                },
                                new Span
                                {
                                    Text = Environment.NewLine
                                },
                                new Span
                                {
                                    Text = "40 Lark Miles:",
                                    FontFamily = AppConstants.GetFonts().Bold
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "  Classic Mask Treatment",
                                    FontFamily = AppConstants.GetFonts().Regular
                                },
                                new Span
                                {
                                    Text = Environment.NewLine
                                },
                                new Span
                                {
                                    Text = "50 Lark Miles:",
                                    FontFamily = AppConstants.GetFonts().Bold
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "  £20 off your bill",
                                    FontFamily = AppConstants.GetFonts().Regular},new Span
                                {
                                    Text = Environment.NewLine
                                },
                                new Span
                                {
                                    Text = "60 Lark Miles:",
                                    FontFamily = AppConstants.GetFonts().Bold
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "  Bespoke Treatment",
                                    FontFamily =AppConstants.GetFonts().Regular
                                },
                                new Span
                                {
                                    Text = Environment.NewLine
                                },
                                new Span
                                {
                                    Text = "70 Lark Miles:",
                                    FontFamily = AppConstants.GetFonts().Bold
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "  K18 Treatment",
                                    FontFamily = AppConstants.GetFonts().Regular
                                },
                                new Span
                                {
                                    Text = Environment.NewLine
                                },
                                new Span
                                {
                                    Text = "80 Lark Miles:",
                                    FontFamily = AppConstants.GetFonts().Bold
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "  10% off any LARK Package",
                                    FontFamily = AppConstants.GetFonts().Regular
                                },
                                new Span
                                {
                                    Text = Environment.NewLine
                                },
                                new Span
                                {
                                    Text = "100 Lark Miles:",
                                    FontFamily = AppConstants.GetFonts().Bold
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "  Blow dry & treatment OR Clipper cut plus 20% off homecare",
                                    FontFamily = AppConstants.GetFonts().Regular
                                },
                            }
                        }
                    });

                    MainGrid.Children.Add(gridStk, 0, MainGrid.Children.Count);
                }
                // hob003 replaces the frame's content with a three-column grid of equal star
                // widths, so the label, the balance and POINTS sit side by side instead of
                // stacked. Below it come the scheme text in row 1 and a Book now button in row 2,
                // each with its own Auto row definition.
                if (App.AccountCode == "hob003")
                {
                    pointsStk.IsVisible = false;

                    // Each { view, column, row } entry in the initializer calls Grid's Add(view,
                    // left, top). This places the three stacks in columns 0, 1 and 2 of row 0.
                    var pointsGrid = new Grid()
                    {
                        Margin = new Thickness(10),
                        ColumnSpacing = 10,
                        ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = GridLength.Star},
                            new ColumnDefinition { Width = GridLength.Star},
                            new ColumnDefinition { Width = GridLength.Star},
                        },
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Children =
                        {
                            { new StackLayout
                                {
                                    VerticalOptions = LayoutOptions.Center,
                                    Children =
                                    {
                                        new DynamicLabel
                                        {
                                            Text = "YOU HAVE",
                                            VerticalTextAlignment = TextAlignment.Center,
                                            TextColor = AppConstants.GetColors().Background
                                        }
                                    }
                                }, 0, 0
                            },
                            { new StackLayout
                                {
                                    Children =
                                        {
                                            new DynamicLabel
                                            {
                                                Text = ViewModel.Base.Client.PointsBalance <= 999 ? ViewModel.Base.Client.PointsBalance.ToString("D3") :
                                                       ViewModel.Base.Client.PointsBalance.ToString(),
                                                TextColor = AppConstants.GetColors().Background
                                            }
                                        }
                                }, 1, 0
                            },
                            { new StackLayout
                                {
                                    VerticalOptions = LayoutOptions.Center,
                                    Children =
                                    {
                                        new DynamicLabel
                                        {
                                            Text = "POINTS",
                                            VerticalTextAlignment = TextAlignment.Center,
                                            TextColor = AppConstants.GetColors().Background
                                        }
                                    }
                                }, 2, 0
                            },
                        }
                    };

                    pointsFrame.Content = pointsGrid;

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var layout = new StackLayout { Orientation = StackOrientation.Vertical, Margin = new Thickness(20, 15) };

                    layout.Children.Add(new Label
                    {
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FormattedText = new FormattedString
                        {
                            Spans =
                            {
                                new Span
                                {
                                    Text = "NEW! OAKRIDGE SALONS LOYALTY POINTS",
                                    FontFamily = AppConstants.GetFonts().Bold
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "Sign up to join our brand-new Loyalty Points Programme and earn points every time you visit us! Points are redeemable against hairdressing services and retail products.",
                                    FontFamily = AppConstants.GetFonts().Regular
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + Environment.NewLine
                                },
                                new Span
                                {
                                    Text = "HOW IT WORKS",
                                    FontFamily = AppConstants.GetFonts().Bold
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "1. Sign up and create an account.",
                                    FontFamily = AppConstants.GetFonts().Regular
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "2.  Collect points every time you visit any Oakridge Salons and ",
                                    FontFamily = AppConstants.GetFonts().Regular
                                },
                                new Span
                                {
                                    Text = "earn 1 point for every pound spent.",
                                    FontFamily = AppConstants.GetFonts().Bold
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "3. Redeem points and enjoy money off and exclusive rewards.",
                                    FontFamily = AppConstants.GetFonts().Regular
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + Environment.NewLine
                                },
                            }
                        }
                    });

                    // The reward tiers sit in their own rounded panel with inverted colours:
                    // TextOnBackground behind Background text, the same pairing as the default
                    // points frame.
                    layout.Children.Add(new Xamarin.Forms.PancakeView.PancakeView() 
                    { 
                        CornerRadius = 10, 
                        BackgroundColor = AppConstants.GetColors().TextOnBackground, Margin = new Thickness (0), 
                        Padding = new Thickness(10), 
                        Content = new Label 
                        { 
                            TextColor = AppConstants.GetColors().Background, 
                            FormattedText = new FormattedString 
                            { 
                                Spans = 
                                { 
                                    new Span 
                                    { 
                                        Text = "At 250 points", 
                                        FontFamily = AppConstants.GetFonts().Bold,
                                    },
                                    new Span
                                    {
                                        Text = ", enjoy a complimentary conditioning treatment mask for beautiful healthy hair.",
                                        FontFamily = AppConstants.GetFonts().Regular,
                                    },
                                    new Span
                                    {
                                        Text = Environment.NewLine + Environment.NewLine + "At 500 points",
                                        FontFamily = AppConstants.GetFonts().Bold,
                                    },
                                    new Span
                                    {
                                        Text = ", enjoy £5 off a full price colour OR cut and blow-dry service OR £5 off any haircare product.",
                                        FontFamily = AppConstants.GetFonts().Regular,
                                    },
                                    new Span
                                    {
                                        Text = Environment.NewLine + Environment.NewLine + "At 1000 points",
                                        FontFamily = AppConstants.GetFonts().Bold,
                                    },
                                    new Span
                                    {
                                        Text = ", enjoy £5 off a full price colour AND £5 off full price cut and blow-dry service or retail product.",
                                        FontFamily = AppConstants.GetFonts().Regular,
                                    }
                                } 
                            } 
                        }
                    });

                    layout.Children.Add(new Label
                    {
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FormattedText = new FormattedString
                        {
                            Spans =
                            {
                                new Span
                                {
                                    Text = Environment.NewLine + Environment.NewLine,
                                },
                                new Span
                                {
                                    Text = "TERMS AND CONDITIONS",
                                    FontFamily = AppConstants.GetFonts().Bold,
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "• You must provide a valid email address that enables you to subscribe to our loyalty points programme.",
                                    FontFamily = AppConstants.GetFonts().Regular,
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "• Your rewards can be redeemed against full price colour, cut and blow-dry services or retail products.",
                                    FontFamily = AppConstants.GetFonts().Regular,
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "• Points can only be redeemed by the client that the points belong to.",
                                    FontFamily = AppConstants.GetFonts().Regular,
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "• Physical and digital gift cards are not included.",
                                    FontFamily = AppConstants.GetFonts().Regular,
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "• Teenage services and kid’s services are not included in accruing points as these services are already discounted.",
                                    FontFamily = AppConstants.GetFonts().Regular,
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "• Points cannot be exchanged for cash and are not able to be redeemed outside of the services and products stated.",
                                    FontFamily = AppConstants.GetFonts().Regular,
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "• If you save your points and reach 1000+ you have an 8-week period to use your points, after which time they will be reset to zero.",
                                    FontFamily = AppConstants.GetFonts().Regular,
                                },
                                new Span
                                {
                                    Text = Environment.NewLine + "• To enjoy £10 off, you must have two hairdressing services together (colour and cut and blow-dry) or one hairdressing service and purchase a retail product alongside the service.",
                                    FontFamily = AppConstants.GetFonts().Regular,
                                }
                            }
                        }
                    });

                    MainGrid.Children.Add(layout, 0, MainGrid.Children.Count);
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var bookBtn = new PancakeButton()
                    {
                        BackgroundColor = AppConstants.GetColors().Button,
                        Text = "Book now",
                        ContentColor = AppConstants.GetColors().TextOnButton,
                        CornerRadius = new CornerRadius(5),
                        Padding = new Thickness(7),
                        Margin = new Thickness(20),
                        VerticalOptions = LayoutOptions.EndAndExpand
                    };

                    // Book now pushes BrowseServicesPage, built with the shared base view model,
                    // onto this page's navigation stack.
                    bookBtn.Clicked += async (s, e) => await Navigation.PushAsync(new BrowseServicesPage(ViewModel.Base));

                    MainGrid.Children.Add(bookBtn, 0, MainGrid.Children.Count);
                    await pointsFrame.ScaleYTo(1, 300, Easing.SinOut);
                }
                if (App.AccountCode == "reg001")
                {
                    // reg001 throws away the points frame drawn above and replaces the whole grid
                    // with the booking reminder. Because of that, the points frame's animation
                    // still runs before this branch. RowDefinitions are cleared here as well, so
                    // the rows added below start from an empty set on every draw.
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();
                    MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                    MainGrid.RowSpacing = 0;

                    // The result's Success and Message decide the text. On success, Message is
                    // parsed as a date; otherwise Message is compared with the markers today and
                    // dontshow.
                    var data = ViewModel.Base.GetVelvelioBookingData();

                    // The button is built before the text is chosen but added last, after the text
                    // rows.
                    var bookBtn = new PancakeButton()
                    {
                        BackgroundColor = AppConstants.GetColors().Button,
                        Text = "Book now",
                        ContentColor = AppConstants.GetColors().TextOnButton,
                        CornerRadius = new CornerRadius(5),
                        Padding = new Thickness(7),
                        Margin = new Thickness(20),
                        VerticalOptions = LayoutOptions.EndAndExpand
                    };

                    bookBtn.Clicked += async (s, e) => await Navigation.PushAsync(new BrowseServicesPage(ViewModel.Base));

                    // Today is the fallback for every branch. A failed parse, a result that is not
                    // a success, or no matching future booking all leave it in place.
                    var dateTime = DateTime.Today;

                    if (data.Success)
                    {
                        DateTime time;
                        // TryParse reads the date using the current culture's formats. A string it
                        // can't read leaves dateTime at today instead of throwing.
                        bool ok = DateTime.TryParse(data.Message, out time);
                        if (ok)
                            dateTime = time;
                    }

                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // The reward image always takes row 0 with an Auto row. The text rows below
                    // use Star heights, so they share the space between the image and the button.
                    MainGrid.Children.Add(new FFImageLoading.Forms.CachedImage { HorizontalOptions = LayoutOptions.Center, Source = "REWARD_CRC", HeightRequest = 200, WidthRequest = 200, Margin = new Thickness(20) }, 0, 0);

                    if (data.Success)
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                        MainGrid.Children.Add(new Label { Margin = new Thickness(20), HorizontalTextAlignment = TextAlignment.Center, Text = "Your most recent Velvelio Rewards Service was booked at " + dateTime.ToString("d MMMM"), TextColor = AppConstants.GetColors().TextOnBackground, FontFamily = AppConstants.GetFonts().Bold }, 0, 1);
                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                        // For example, a Message of 3 March shows booked at 3 March and a deadline
                        // of 14 April, which is the parsed date plus 42 days. Both dates are
                        // formatted d MMMM, with no year.
                        MainGrid.Children.Add(new Label { Margin = new Thickness(20), HorizontalTextAlignment = TextAlignment.Center, Text = "Book a new appointment before " + dateTime.AddDays(42).ToString("d MMMM") + " to recieve 10% off", TextColor = AppConstants.GetColors().TextOnBackground, FontFamily = AppConstants.GetFonts().Bold }, 0, 2);
                    }
                    else if (data.Message == "today")
                    {
                        // Reached only when Success is false and Message is today. There is no
                        // recent booking, so the 42-day window is counted from today.
                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                        MainGrid.Children.Add(new Label { Margin = new Thickness(20), HorizontalTextAlignment = TextAlignment.Center, Text = "We couldn't find any recent Velvelio Rewards services booked with us.", TextColor = AppConstants.GetColors().TextOnBackground, FontFamily = AppConstants.GetFonts().Bold }, 0, 1);
                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                        MainGrid.Children.Add(new Label { Margin = new Thickness(20), HorizontalTextAlignment = TextAlignment.Center, Text = "Make a booking now, and if you book your next Velvelio Rewards Service before " + dateTime.AddDays(42).ToString("d MMMM") + ", you will receive 10% off.", TextColor = AppConstants.GetColors().TextOnBackground, FontFamily = AppConstants.GetFonts().Bold }, 0, 2);
                    }
                    else if (data.Message == "dontshow")
                    {
                        // dontshow walks the future bookings in the order FutureBookings yields
                        // them. It takes the first booking with any line that IsRegServiceQualify
                        // accepts, and regset stops the outer loop once the inner loop has found
                        // one. With no match, the label shows today's date.
                        var regset = false;
                        foreach (var item in ViewModel.Base.ClientBookings.FutureBookings)
                        {
                            if (regset)
                                break;
                            foreach (var line in item.Lines)
                            {
                                if (ViewModel.Base.IsRegServiceQualify(line.Description))
                                {
                                    dateTime = item.DateTime;
                                    regset = true;
                                    break;
                                }
                            }
                        }

                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                        MainGrid.Children.Add(new Label { Margin = new Thickness(20), HorizontalTextAlignment = TextAlignment.Center, Text = "Your next Velvelio Rewards Service is at " + dateTime.ToString("d MMMM") + ". See you soon!", TextColor = AppConstants.GetColors().TextOnBackground, FontFamily = AppConstants.GetFonts().Bold }, 0, 1);
                    }

                    // The button goes in the row after the text. That is row 3 after success or
                    // today, row 2 for dontshow, and row 1 when Message matches neither marker,
                    // where only the image and button appear.
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    MainGrid.Children.Add(bookBtn, 0, MainGrid.Children.Count);
                }
            }
            else
            {
                // Stamp-card mode adds one Auto row and one LoyaltyCardView per card in
                // SalonLoyalty.Cards, each at row Children.Count, so cards stack top to bottom in
                // list order. An empty card list leaves MainGrid empty.
                MainGrid.Children.Clear();
                MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                MainGrid.RowSpacing = 0;

                // The card views are kept in their own list, so the animation pass below runs over
                // them in the order they were added.
                var cards = new List<LoyaltyCardView>();

                foreach (var card in ViewModel.SalonLoyalty.Cards)
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    var cardView = new LoyaltyCardView(card, stampsPerRow, 50);
                    MainGrid.Children.Add(cardView, 0, MainGrid.Children.Count);
                    cards.Add(cardView);
                }

                // A 50 ms pause between adding the cards and animating them, which gives the grid
                // a chance to lay them out first.
                await Task.Delay(50);

                // Cards animate strictly one after another. Each grows over 300 ms with a bounce
                // and gets its stamps before the next one starts, so three cards take at least 900
                // ms. The AddStamps flag is true only for hrt001, on cards whose name contains
                // beauty in any letter case.
                foreach (var card in cards)
                {
                    await card.ScaleYTo(1, 300, Easing.BounceOut);
                    await card.AddStamps(App.AccountCode == "hrt001" && card.Name.ToLower().Contains("beauty"));
                }
            }
        }
        catch (Exception e)
        {
            SetState(null, new BaseStateChangedEventArgs { State = PageStateType.Error, Error = e.Message });
        }
    }

    /// <summary>
    /// Runs each time the page appears. In cards mode outside reg001, it only asks the view model
    /// for data, and drawing waits for a Success state to reach SetState. Points mode, and cards
    /// mode for reg001, draw straight from what the view model already holds, with no fetch and no
    /// Loading state first.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        if (PageType == LoyaltyPageType.LOYALTY && App.AccountCode != "reg001")
        {
            await ViewModel.GetData($"");
        }
        else
        {
            await DrawData();
        }
    }

    /// <summary>
    /// Turns state events, whether from the view model or from the page itself, into what MainGrid
    /// shows. States other than Loading, Success and Error only update State and leave the page as
    /// it is.
    /// </summary>
    private void SetState(object sender, BaseStateChangedEventArgs e)
    {
        if (e.State != State)
        {
            // State is updated before the switch. So if the Success redraw fails, its Error is a
            // change of state and gets shown.
            State = e.State;

            switch (State)
            {
                case PageStateType.Loading:
                    ScanBtn.IsVisible = false;
                    MainGrid.Children.Clear();
                    // Row definitions are cleared here and on Error, but DrawData mostly clears
                    // only children. The Loading state has to run before each redraw, or every DrawData
                    // call would keep adding rows to the ones left from the last draw.
                    MainGrid.RowDefinitions.Clear();
                    // FillAndExpand with a single Star row lets the CenterAndExpand spinner sit in
                    // the middle of the page.
                    MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                    var loadingIndicator = new ActivityIndicator { Color = AppConstants.GetColors().TextOnBackground, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, IsRunning = true, IsEnabled = true };
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                    MainGrid.Children.Add(loadingIndicator, 0, 0);
                    break;

                case PageStateType.Success:
                    // ScanBtn is shown again for every account except reg001, though a points-mode
                    // draw hides it once it runs.
                    ScanBtn.IsVisible = App.AccountCode != "reg001";
                    Refresh.IsRefreshing = false;
                    // The redraw is queued on the main thread rather than run inline. SetState
                    // returns before drawing starts, and the UI work runs on the UI thread
                    // whichever thread raised the event.
                    Device.BeginInvokeOnMainThread(async () => await DrawData());
                    break;

                case PageStateType.Error:
                    // Stops the pull-to-refresh spinner and shows the error text with a
                    // pull-to-refresh hint, centred in one Star row. With no row given,
                    // Children.Add puts the label in row 0.
                    Refresh.IsRefreshing = false;
                    ScanBtn.IsVisible = false;
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();
                    MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                    var errorMessageLabel = new Label { Text = e.Error + Environment.NewLine + Environment.NewLine + "Pull to refresh", Margin = new Thickness(20, 0, 20, 0), TextColor = AppConstants.GetColors().TextOnBackground, FontSize = AppConstants.GetLabelFontSizes().Medium, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                    MainGrid.Children.Add(errorMessageLabel);
                    break;
            }
        }
    }
}

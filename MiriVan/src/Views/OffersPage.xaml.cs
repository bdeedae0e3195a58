/*
 * Builds a page of account-specific text cards at runtime and reveals them with a staggered
 * animation. On the page's first appearance, OnAppearing picks a hard-coded list of Offer records
 * by matching App.AccountCode. It turns each record into a small Grid of labels and appends that
 * grid to OffersGrid as a new auto-height row. For the "hob004" account an image row is inserted
 * ahead of the cards. Each card starts flattened and is expanded in turn, and an account code with
 * no matching branch produces no cards at all.
 */
using MiriVan.Services;
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OffersPage : BasePage
    {
        /// <summary>
        /// Guards the card building in OnAppearing so it runs once per page instance. The field is
        /// public and nothing here removes existing rows from OffersGrid, so setting it back to
        /// true would append a second copy of every card on the next appearance.
        /// </summary>
        public bool FirstRun = true;

        /// <summary>
        /// Hands the shared view model and a fixed set of page flags (BackToRoot off, HideBasket
        /// and IsChild on) to BasePage; what those flags change is handled by the base class.
        /// </summary>
        public OffersPage(EXAppViewModel appViewModel) : base(new BasePageData()
        {
            BackToRoot = false,
            BasePageViewModel = appViewModel,
            HideBasket = true,
            IsChild = true,
        })
        {
            // Must run before PageTitle is touched on the next line, because InitializeComponent
            // is what creates the named XAML elements.
            InitializeComponent();
            // Only the "hab002" account gets a replacement heading; every other account keeps the
            // title set in XAML. Its card list further down holds policy and benefit text rather
            // than discounts.
            if (App.AccountCode == "hab002")
                PageTitle.Text = "Good to know";
        }

        /// <summary>
        /// The method is async void because OnAppearing is an event-style override; control returns
        /// to the framework at the first await, while the cards are still animating.
        /// </summary>
        protected override async void OnAppearing()
        {
            // The base call runs before any cards are built, so the base page's own appearing
            // logic is not delayed by the animations below.
            base.OnAppearing();
            // On later appearances (for example after returning from another page) this block is
            // skipped, so the cards built the first time stay as they are.
            if (FirstRun)
            {
                // The flag is cleared before the first await, so a second OnAppearing that arrives
                // while the animations are still running cannot start another build.
                FirstRun = false;

                // Starts empty so that any account code not matched below leaves nothing to render
                // and the loops that follow do nothing.
                var offers = new List<Offer>();

                // Each branch replaces the whole list; the branches test different exact,
                // case-sensitive codes, so at most one of them runs.
                if (App.AccountCode == "hob003")
                {
                    // Each of these four offers sets Title, Description and TeeAndCees, so each
                    // card gets three rows: title, description and terms.
                    offers = new List<Offer>()
                    {
                        new Offer
                        {
                            // Environment.NewLine inside the title splits it over two lines of the
                            // bold title label; the same technique builds the bulleted terms text,
                            // one bullet per line.
                            Title = $"I ❤ MONDAYS{Environment.NewLine}(for new and existing clients)",
                            Description = "Enjoy 25% OFF your colour service when having a full price cut and blow dry and step into a brand new week with gorgeous looking hair.",
                            TeeAndCees =$"• Quote “I Love Mondays offer” when booking for discount to be applied{Environment.NewLine}• Discount is redeemable against all full-priced colour services.{Environment.NewLine}• The offer is not valid on balayage, t-section of highlights, hairline and parting tints, toners and colour packages.{Environment.NewLine}• A full price cut and finish must be had on the same day to receive the discount.{Environment.NewLine}• Not valid in conjunction with any other offer{Environment.NewLine}• A skin test will be required 48 hours prior to your appointment if you have not had your colour done with us before or within the last 6 months."
                        },
                        new Offer
                        {

                            Title = "20% OFF YOUR FIRST COLOUR SERVICE (for new clients)",
                            Description = "We believe no cut is complete without a great colour. Enjoy 20% OFF your first colour service",
                            TeeAndCees =$"• A skin test will be required 48 hours prior to your appointment. This can be booked via the Maple Salons booking app or by phone.{Environment.NewLine}• This offer is not valid on hair line parting tints, toners or pre discounted services such as colour packages."
                        },
                        new Offer
                        {
                            Title = $"RECOMMEND US AND WE’LL REWARD YOU{Environment.NewLine}{Environment.NewLine}FOR HER",
                            Description = "Recommend your friends to your stylist/colourist and we will offer them 25% off their first appointment. Plus, we will reward you with 25% off your next colour or cut and blow dry as a thank you for your recommendation-win, win!",
                            TeeAndCees =$"• Offer valid 7 days a week, subject to availability.{Environment.NewLine}• There is no limit to the discount. The more friends you recommend, the more discount you will be rewarded with.{Environment.NewLine}• Offer not valid on kids and teenage services as these services are already discounted.{Environment.NewLine}• Offer not valid on blow dry services.{Environment.NewLine}• Not valid in conjunction with any other offer."
                        },
                        new Offer
                        {
                            Title = "FOR HIM",
                            Description = "Recommend your friends to your stylist and we will offer them £5 off their first appointment. Plus, we will reward you with £5 off your next cut and finish as a thank you for your recommendation- win,win!",
                            TeeAndCees =$"• Offer valid on a full price cut and finish service only, 7 days a week, subject to availability.{Environment.NewLine}• There is no limit to the discount. The more friends you recommend, the more discount you will be rewarded with.{Environment.NewLine}• Offer not valid on kids and teenage services as these services are already discounted.{Environment.NewLine}• Not valid in conjunction with any other offer."
                        }
                    };
                }
                else if (App.AccountCode == "hob004")
                {
                    // Neither offer here sets FormattedDesc, and the second one has no TeeAndCees
                    // either, so it renders as a two-row card with only title and description.
                    offers = new List<Offer>()
                    {
                        new Offer
                        {
                            // The description ends with a trailing NewLine, leaving a blank line
                            // at the bottom of the label before the terms row.
                            Title = "MAPLE MAN VIP MEMBERSHIP CARD",
                            Description = $"Become a Maple Man VIP, perfect for treating yourself or any hair lover to great value for money, extra hairdressing services and the best loyalty rewards.{Environment.NewLine}{Environment.NewLine}SPEND £200{Environment.NewLine}SAVE £45 (22% saving){Environment.NewLine}{Environment.NewLine}WHAT DO I GET?{Environment.NewLine}",
                            TeeAndCees = $"• £30 GIFTED to you and added to your membership card totalling your VIP card to £230 that can be used towards all hairdressing services and retail products.{Environment.NewLine}• £10 OFF any NIOXIN Loyalty pack 300ml (shampoo, conditioner and leave-in hair treatment) for thicker fuller looking hair.{Environment.NewLine}• £5 OFF towards all retail products including ghds.{Environment.NewLine}• 20% OFF all retail products excluding ghds."
                        },
                        new Offer
                        {
                            Title = "SPEND & SAVE",
                            Description = $"Spend £250 or more that we will load onto one of our VIP cards and receive an additional 10% that can be used towards all hairdressing services and retail products of your choice."
                        }
                    };
                }
                else if (App.AccountCode == "hab002")
                {
                    // Most entries here set only Title and Description. "WILLOW BENEFITS" uses
                    // FormattedDesc alone, and "BRAND PARTNERS" sets both Description and
                    // FormattedDesc. None sets TeeAndCees, so the fixed terms row used further
                    // down is never reached for this account.
                    offers = new List<Offer>()
                    {
                        new Offer
                        {
                            // With no TeeAndCees, this and the next three cards each have only a
                            // title row and a description row.
                            Title = "CONSULTATIONS",
                            Description = "We offer complimentary consultation to all clients. All of our colour services require an allergy test 48 hours before treatment. Whilst reactions are very rare, different people react to different ingredients so we cannot stress enough the importance of an allergy test before a colour service at Willow & Stone. Please contact our Front of House Team to arrange an appointment."
                        },
                        new Offer
                        {
                            Title = "DEPOSIT POLICY",
                            Description = $"We kindly request a 50% deposit upon booking with us. By booking, you authorise us to store your card details and charge the relevant card if you fail to comply with our cancellation policy. We use the secure Stripe payment system to store your card information and your card will only be charged if our 48-hour cancellation policy is not followed. You will be informed before any payment is made. Our cancellation policy is below."
                        },
                        new Offer
                        {
                            Title = "CANCELLATION POLICY",
                            Description = $"Our time, like yours, is precious, so we do require 48 hours’ notice for cancelling appointments otherwise a 50% cancellation fee will be payable. We will always send out a text reminder 48 hours before your appointment time to remind you to cancel your appointment in plenty of time to rebook for a more convenient time (and avoid the charge)."
                        },
                        new Offer
                        {
                            Title = "WILLOW MONEY",
                            Description = $"Treat your friends and loved ones to the full WILLOW & STONE experience. WILLOW Money can be purchased online and in the salons, and sent electronically for your convenience. Bespoke packages and vouchers can also be created to make the perfect, tailor - made gift.Further information can be obtained from Front of House in person or by email.WILLOW Money is valid for 12 months."
                        },
                        new Offer
                        {
                            Title = "WILLOW BENEFITS",
                            FormattedDesc = new FormattedString
                            {
                                Spans =
                                {
                                    new Span
                                    {
                                        // Spans alternate between a bold heading and a regular
                                        // body. The body text ends with two NewLines so that the
                                        // next bold heading starts a new paragraph within the same
                                        // label.
                                        Text = "• Willow Miles. ",
                                        FontFamily = Constants.AppConstants.GetFonts().Bold
                                    },
                                    new Span
                                    {
                                        Text = $"We encourage all customers to join our innovative loyalty program called 'Willow Miles.' With each visit to our salon, you'll earn ten 'Willow Miles,' which can be collected and redeemed towards Salon Services, Luxurious Treatments, Home Care products, and more. {Environment.NewLine}{Environment.NewLine}",
                                        FontFamily = Constants.AppConstants.GetFonts().Regular
                                    },
                                    new Span
                                    {
                                        Text = "• Share a Friend. ",
                                        FontFamily = Constants.AppConstants.GetFonts().Bold
                                    },
                                    new Span
                                    {
                                        Text = $"We encourage all customers to join our innovative loyalty program called 'Willow Miles.' When you introduce a friend to WILLOW &STONE everyone wins. Not only does your friend get great hair, and 20% off their first three appointments but as a thank you we will add 50 trebly points to your Willow Miles accounts.{Environment.NewLine}{Environment.NewLine}",
                                        FontFamily = Constants.AppConstants.GetFonts().Regular
                                    },
                                    new Span
                                    {
                                        Text = "• Friends & Neighbours. ",
                                        FontFamily = Constants.AppConstants.GetFonts().Bold
                                    },
                                    new Span
                                    {
                                        Text = $"We encourage all customers to join our innovative loyalty program called 'Willow Miles.' Please contact our salon manager to discuss our friends and neighbours rates policy.{Environment.NewLine}{Environment.NewLine}",
                                        FontFamily = Constants.AppConstants.GetFonts().Regular
                                    },
                                    new Span
                                    {
                                        Text = "• Club Willow. ",
                                        FontFamily = Constants.AppConstants.GetFonts().Bold
                                    },
                                    new Span
                                    {
                                        Text = "We encourage all customers to join our innovative loyalty program called 'Willow Miles.' Exciting news for all 16–24-year-olds. Step into the world of Club Willow and enjoy a 25% discount on all core salon services. Swing by our Esher & Fitzrovia salons from Tuesday to Friday to experience this exclusive offer. Or book online now and enter the code CLUBWILLOW25.",
                                        FontFamily = Constants.AppConstants.GetFonts().Regular
                                    }
                                }
                            }
                        },
                        new Offer
                        {
                            Title = $"BRAND PARTNERS",
                            Description = $"It is important to us to work with brands that we believe in, and whose values reflect ours. After extensive research and training, the team hand-picked the best salon partners with you in mind. {Environment.NewLine}",
                            FormattedDesc = new FormattedString
                            {
                                Spans =
                                {
                                    new Span
                                    {
                                        // The separator spans between brands carry only line
                                        // breaks and set no FontFamily, so they fall back to the
                                        // label's own font.
                                        Text = "Davines",
                                        FontFamily = Constants.AppConstants.GetFonts().Bold
                                    },
                                    new Span
                                    {
                                        Text = $"{Environment.NewLine}{Environment.NewLine}Davines is a renowned Italian haircare brand celebrated for its commitment to sustainability, innovation, and quality.With a holistic approach to beauty, Davines offers a range of products crafted to enhance hair health while promoting environmental responsibility.Each Davines product embodies a harmonious blend of nature-inspired ingredients and cutting-edge technology.",
                                        FontFamily = Constants.AppConstants.GetFonts().Regular
                                    },
                                    new Span
                                    {
                                        Text = $"{Environment.NewLine}{Environment.NewLine}"
                                    },
                                    new Span
                                    {
                                        Text = "Oribe",
                                        FontFamily = Constants.AppConstants.GetFonts().Bold
                                    },
                                    new Span
                                    {
                                        Text = $"{Environment.NewLine}{Environment.NewLine}Oribe is a luxury haircare brand synonymous with opulence, and elegance. The brand epitomizes the essence of high-end beauty with its formulations and textures. Offering a curated selection of haircare and styling products, Oribe combines innovative ingredients with artisanal craftsmanship to deliver exceptional results.",
                                        FontFamily = Constants.AppConstants.GetFonts().Regular
                                    },
                                    new Span
                                    {
                                        Text = $"{Environment.NewLine}{Environment.NewLine}"
                                    },
                                    new Span
                                    {
                                        Text = "K18",
                                        FontFamily = Constants.AppConstants.GetFonts().Bold
                                    },
                                    new Span
                                    {
                                        Text = $"{Environment.NewLine}{Environment.NewLine}A revolutionary haircare brand at the forefront of scientific innovation and transformative results, K18 is rooted in advanced molecular technology. It offers a range of groundbreaking treatments designed to repair and rejuvenate hair at the molecular level. With its patented K18Peptide™, the brand delivers unprecedented repair and restoration. K18 products harness the power of science to provide unparalleled strength, elasticity, and shine.",
                                        FontFamily = Constants.AppConstants.GetFonts().Regular
                                    },
                                    new Span
                                    {
                                        Text = $"{Environment.NewLine}{Environment.NewLine}"
                                    },
                                    new Span
                                    {
                                        Text = "BeautyWorks",
                                        FontFamily = Constants.AppConstants.GetFonts().Bold
                                    },
                                    new Span
                                    {
                                        Text = $"{Environment.NewLine}{Environment.NewLine}BeautyWorks is a leading name in the world of hair extensions and hair enhancement solutions, renowned for its premium quality. BeautyWorks offers a diverse range of extensions, wigs, and hairpieces crafted from the finest ethically sourced human hair and synthetic fibres. Whether it’s length, volume, or texture transformation, BeautyWorks provides versatility and natural-looking results.",
                                        FontFamily = Constants.AppConstants.GetFonts().Regular
                                    }
                                }
                            }
                        }
                    };
                }

                // Holds only the offer cards, not the image row, so the animation loop at the end
                // touches the cards alone.
                var offersViews = new List<Grid>();

                // The image row is added before any cards, so for this account it sits above the
                // first card.
                if (App.AccountCode == "hob004")
                {
                    // One auto-height row definition is added per child. Each child is then placed
                    // at the row numbered by OffersGrid.Children.Count at the moment it is added,
                    // which keeps row N paired with the (N+1)th child as long as every child takes
                    // exactly one row.
                    OffersGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto
                    });

                    // The image is loaded with the FFImageLoading CachedImage from a bundled file
                    // name. It shares the cards' margin so it lines up with them, and AspectFit
                    // scales it to the row width without cropping.
                    OffersGrid.Children.Add(new CachedImage
                    {
                        Margin = new Thickness(15,10,15,25),
                        Source = ImageSource.FromFile("HOB_MAN_VIP"),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Aspect = Aspect.AspectFit
                    }, 0, OffersGrid.Children.Count);
                }
                // Cards are appended in list order, so the order of the Offer initialisers above
                // is the order they appear on screen.
                foreach (var offer in offers)
                {
                    // Adds the outer row for this card before the card is placed, so the row index
                    // used below already has a matching definition.
                    OffersGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto
                    });

                    // ScaleY 0 with AnchorY 0 makes the card invisible at first; when it is
                    // animated later it grows downward from its top edge instead of from its
                    // centre. Its row height stays automatic, so the layout space is reserved even
                    // while the card is flattened.
                    var offerView = new Grid
                    {
                        AnchorY = 0,
                        ScaleY = 0,
                        Margin = new Thickness(15,10,15,25),
                        RowSpacing = 10,
                        RowDefinitions =
                        {
                            new RowDefinition
                            {
                                // Row 0 is always the title, so the title label can be placed
                                // there without a check.
                                Height = GridLength.Auto
                            }
                        }
                    };

                    // The title is added unconditionally, so an offer with a null Title still
                    // produces an empty bold label in row 0.
                    offerView.Children.Add(new Label
                    {
                        Text = offer.Title,
                        TextColor = Constants.AppConstants.GetColors().TextOnBackground,
                        FontAttributes = FontAttributes.Bold
                    }, 0, 0);

                    // A null or empty Description adds no row and no label, so the next label can
                    // move up.
                    if (!string.IsNullOrEmpty(offer.Description))
                    {
                        // Each optional section first adds its own auto-height row, so the card
                        // grows only by the sections that are present.
                        offerView.RowDefinitions.Add(new RowDefinition
                        {
                            Height = GridLength.Auto
                        });

                        // Description is always placed in row 1, which holds because it is checked
                        // right after the title.
                        offerView.Children.Add(new Label
                        {
                            Text = offer.Description,
                            TextColor = Constants.AppConstants.GetColors().TextOnBackground
                        }, 0, 1);
                    }

                    // FormattedDesc is placed at row Children.Count rather than a fixed index.
                    // With a title only, it lands in row 1, as for "WILLOW BENEFITS". With a title
                    // and a description it lands in row 2, as for "BRAND PARTNERS".
                    if (offer.FormattedDesc != null && offer.FormattedDesc.Spans.Count > 0)
                    {
                        // A FormattedString with no spans is skipped as well as a null one, so an
                        // empty formatted block adds no blank row.
                        offerView.RowDefinitions.Add(new RowDefinition
                        {
                            Height = GridLength.Auto
                        });

                        // The label's TextColor applies to spans that set no colour of their own;
                        // the spans above set only fonts, so all of them take this colour.
                        offerView.Children.Add(new Label
                        {
                            FormattedText = offer.FormattedDesc,
                            TextColor = Constants.AppConstants.GetColors().TextOnBackground
                        }, 0, offerView.Children.Count);
                    }

                    // The terms section is last, so it always sits below the title and any
                    // description.
                    if (!string.IsNullOrEmpty(offer.TeeAndCees))
                    {
                        // This adds a third row definition only when the card already has title
                        // and description rows, as every offer carrying terms above does.
                        offerView.RowDefinitions.Add(new RowDefinition
                        {
                            Height = GridLength.Auto
                        });

                        // The terms are placed in the fixed row 2. This assumes the offer also has
                        // a Description and no FormattedDesc, which holds for every offer built
                        // above; an offer with both description and formatted text would already
                        // occupy row 2.
                        offerView.Children.Add(new Label
                        {
                            Text = offer.TeeAndCees,
                            TextColor = Constants.AppConstants.GetColors().TextOnBackground
                        }, 0, 2);
                    }

                    // The card is collected before it is placed, so the animation loop has the
                    // cards in on-screen order.
                    offersViews.Add(offerView);

                    // Uses the same Children.Count rule as the image row, so with the image
                    // present the first card goes into row 1 instead of row 0.
                    OffersGrid.Children.Add(offerView, 0, OffersGrid.Children.Count);
                }

                // Cards are revealed one at a time only after all of them are in the layout, so
                // the page's height is settled before any animation starts.
                foreach (var offerView in offersViews)
                {
                    // Each expansion is awaited, so a card starts growing only after the previous
                    // one has finished its 300 ms. With four cards and the 50 ms pause that
                    // follows, the last card finishes about 1,400 ms after the first one starts.
                    await offerView.ScaleYTo(1, 300, Easing.CubicInOut);
                    // The 50 ms pause separates each card's reveal from the next one; the pause
                    // after the last card only delays the end of the method.
                    await Task.Delay(50);
                }
            }
        }
    }

    /// <summary>
    /// Plain data holder that the card builder reads. Every property is optional, and the builder
    /// skips empty text and empty formatted content.
    /// </summary>
    public class Offer
    {
        /// <summary>
        /// Shown bold in row 0 of a card; line breaks in the string split it across lines.
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Plain text shown in row 1 when it is not null or empty.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Terms text shown in the card's last row; the builder places it at the fixed row index 2.
        /// </summary>
        public string TeeAndCees { get; set; }
        /// <summary>
        /// Rich text made of spans that can mix fonts; it is rendered only when it is non-null and
        /// has at least one span.
        /// </summary>
        public FormattedString FormattedDesc { get; set; }
    }
}

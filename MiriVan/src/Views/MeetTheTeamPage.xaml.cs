/*
 * Builds the team list for the home salon the first time the page appears and never rebuilds it.
 * Each team member who passes the online-booking rule gets one row in TeamGrid. A row holds a
 * photo or logo, the first name, a favourite star and a BOOK button. Tapping the photo or name
 * opens a bio popup, and the star flips the favourite flag and saves it through
 * FavouriteStylistStorage. BOOK opens ServicesPage with the member's ID. Once all rows exist, a
 * one-time hint popup may show, and then the rows are animated one after another.
 */
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.Services;
using static MiriVan.Services.Constants;
using static MiriVan.Services.LocalStorageService;
using MiriVan.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeetTheTeamPage : BasePage
    {
        /// <summary>
        /// Set once in the constructor. Supplies the team list and the client's login state read in
        /// OnAppearing. It is also handed on to ServicesPage when BOOK is pressed.
        /// </summary>
        EXAppViewModel viewModel;

        /// <summary>
        /// Marker that GetHabBio puts between bio sections. It is passed to BioPopUp with each
        /// member, so the popup gets the same marker the built-in bio strings were joined with.
        /// </summary>
        readonly string _separator = "#";
        /// <summary>
        /// OnAppearing runs each time the page comes back into view, for example after ServicesPage
        /// is popped. Without this flag every visit would append a second full set of rows to
        /// TeamGrid.
        /// </summary>
        bool FirstRun = true;

        /// <summary>
        /// The view model given here is both stored in the base page data and kept in viewModel for
        /// this page's own use.
        /// </summary>
        public MeetTheTeamPage(EXAppViewModel appViewModel) : base(new BasePageData()
        {
            BackToRoot = false,
            BasePageViewModel = appViewModel,
            HideBasket = true,
            IsChild = true,
        })
        {
            // Must run before OnAppearing so that TeamGrid exists when rows are added to it.
            InitializeComponent();

            viewModel = appViewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Everything below happens only on the first call for this page instance.
            if (FirstRun)
            {
                // Cleared before the first await further down. A repeat call that arrives while
                // this one is still awaiting sees false and does nothing.
                FirstRun = false;

                // Rows are collected here and animated only after every row has been added and the
                // hint popup has been handled.
                List<StackLayout> viewsToAnimate = new List<StackLayout>();

                // Rows are added in the order of this list, so the grid shows the team in the same
                // order as CoreData.
                foreach (TeamMember teamMember in viewModel.CoreData.HomeSalon.Salon.Team)
                {
                    // A member flagged with Disablenewclientbookingonline is shown only to a
                    // client who is logged in and not new. For example, a logged-out client or a
                    // logged-in new client does not see that member, while a logged-in returning
                    // client does. Unflagged members are always shown.
                    bool show = true;
                    if (teamMember.Disablenewclientbookingonline)
                    {
                        if (!viewModel.Client.IsLoggedIn || viewModel.Client.IsNewClient)
                        {
                            show = false;
                        }
                    }
                    if (show)
                    {
                        // Only for account code "hab002", the built-in text from GetHabBio
                        // replaces PublicNotes. An empty result leaves whatever notes the member
                        // already had.
                        if(App.AccountCode == "hab002")
                        {
                            string bio = GetHabBio(teamMember.FirstName);
                            if(!string.IsNullOrEmpty(bio))
                            {
                                teamMember.PublicNotes = bio;
                            }
                        }
                        // The star state comes from local storage keyed by TeamMemberID, not from
                        // the data in CoreData. A favourite saved on an earlier visit therefore
                        // shows as filled.
                        teamMember.IsFavourite = FavouriteStylistStorage.TmIsFav(teamMember.TeamMemberID);

                        // One size drives the photo's width and height and the height of both
                        // inner stacks. With 15 padding on each side the row is 80 + 15 + 15 =
                        // 110, which matches mainStack's HeightRequest and the grid row height
                        // below.
                        int imageSize = 80;

                        // The outer row. It is what the name tap scales, what goes into TeamGrid,
                        // and what the entrance animation runs on.
                        StackLayout mainStack = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HeightRequest = 110,
                            Padding = new Thickness(15),
                            Spacing = 15,
                        };

                        // Holds the image and the name label. The tap recognizer added to it makes
                        // both of them open the bio.
                        StackLayout tm = new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HeightRequest = imageSize,
                            Spacing = 15,
                            Orientation = StackOrientation.Horizontal
                        };

                        // A URL containing "noimage" in any letter case, for example
                        // ".../NoImage.png", counts as missing because the check lowercases it
                        // first.
                        string source = teamMember.Imageurl;
                        // If no image, use the logo
                        if (string.IsNullOrEmpty(teamMember.Imageurl) || teamMember.Imageurl.ToLower().Contains("noimage"))
                        {
                            source = "LOGO_SQ";
                        }

                        // Untinted by default. Only the branch below switches tinting on.
                        TintedImage image = new TintedImage
                        {
                            Source = source,
                            WidthRequest = imageSize,
                            HeightRequest = imageSize,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HorizontalOptions = LayoutOptions.Center,
                            Aspect = Aspect.AspectFit,
                            ShouldTint = false
                        };

                        // If the acc uses the logo on a team member, use a tinted image
                        if (App.AccountCode == "khh001" && source == "LOGO_SQ")
                        {
                            // The tinted logo keeps its square shape. Every other combination,
                            // meaning real photos on any account or the logo on any other account,
                            // gets the circle crop in the else branch.
                            image.Colour = AppConstants.GetColors().TextOnBackground;
                            image.ShouldTint = true;
                        }
                        else
                        {
                            // Make it fit round
                            image.Transformations = new List<FFImageLoading.Work.ITransformation> { new FFImageLoading.Transformations.CircleTransformation() { BorderSize = 0 } };
                        }
                        tm.Children.Add(image);

                        // Only the first name is shown, even where the built-in bio carries a full
                        // name.
                        string name = teamMember.FirstName;

                        Label name_label = new Label
                        {
                            Text = name,
                            FontSize = AppConstants.GetLabelFontSizes().Large,
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalTextAlignment = TextAlignment.Center
                        };
                        tm.Children.Add(name_label);

                        // Each tap pulses the row down to 96% for 100 ms and back over another 100
                        // ms. The restore waits until the popup push call has finished. A member
                        // without notes gets only the pulse.
                        TapGestureRecognizer tmTap = new TapGestureRecognizer();
                        tmTap.Tapped += async (object sender, EventArgs e) =>
                        {
                            await mainStack.ScaleTo(0.96, 100, Easing.Linear);
                            if (!String.IsNullOrEmpty(teamMember.PublicNotes)) //If 'bio' has been provided
                            {
                                // The member object and the separator are all the popup receives.
                                // The bio text travels inside teamMember.PublicNotes.
                                await PopupNavigation.Instance.PushAsync(new PopUps.BioPopUp(teamMember, _separator));
                            }
                            await mainStack.ScaleTo(1, 100, Easing.Linear);
                        };

                        tm.GestureRecognizers.Add(tmTap);

                        mainStack.Children.Add(tm);

                        StackLayout right = new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            Spacing = 10,
                            HorizontalOptions = LayoutOptions.End,
                            HeightRequest = imageSize
                        };

                        // The image name depends on the flag read from storage above, and the tap
                        // handler below swaps it.
                        TintedImage favImage = new TintedImage
                        {
                            Source = teamMember.IsFavourite ? "star_full" : "star_empty",
                            HeightRequest = 40,
                            WidthRequest = 40,
                            Aspect = Aspect.AspectFit,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HorizontalOptions = LayoutOptions.EndAndExpand
                        };

                        // Only for account code "cam002", the star is tinted with the button
                        // colour. Elsewhere it keeps its own image colours.
                        if (App.AccountCode == "cam002")
                        {
                            favImage.Colour = AppConstants.GetColors().Button;
                            favImage.ShouldTint = true;
                        }

                        TapGestureRecognizer favTap = new TapGestureRecognizer();
                        // The foreach variable is a fresh variable on each pass, so each handler
                        // toggles and saves only its own member and updates only its own star. The
                        // flag is flipped first, then saved, then the image is changed, all
                        // between the shrink to 70% and the return to full size.
                        favTap.Tapped += async (object sender, EventArgs e) =>
                        {
                            await favImage.ScaleTo(0.7, 100, Easing.Linear);
                            teamMember.IsFavourite = !teamMember.IsFavourite;
                            FavouriteStylistStorage.SaveTm(teamMember.IsFavourite, teamMember.TeamMemberID);
                            favImage.Source = teamMember.IsFavourite ? "star_full" : "star_empty";
                            await favImage.ScaleTo(1, 100, Easing.Linear);
                        };

                        favImage.GestureRecognizers.Add(favTap);

                        right.Children.Add(favImage);

                        // Fixed at 70 by 25 and pushed to the bottom-right of the row by the
                        // vertical right-hand stack.
                        PancakeButton bookServiceButton = new PancakeButton
                        {
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            VerticalOptions = LayoutOptions.End,
                            Text = "BOOK",
                            ImageSize = 16,
                            HeightRequest = 25,
                            WidthRequest = 70,
                            ContentColor = AppConstants.GetColors().TextOnButton,
                            BackgroundColor = AppConstants.GetColors().Button,
                            CornerRadius = new CornerRadius(5),
                            ShadowType = PancakeButton.PanckakeButtonShadowType.None,
                            IsBGButton = false
                        };

                        // The member's ID travels in Message with Success set to false. That pair
                        // is the whole selection handed to ServicesPage.
                        bookServiceButton.Clicked += async (zender, args) =>
                        {
                            await Navigation.PushAsync(new ServicesPage(viewModel, new BoolPlusString
                            {
                                Success = false,
                                Message = teamMember.TeamMemberID
                            }));
                        };

                        right.Children.Add(bookServiceButton);

                        mainStack.Children.Add(right);

                        // One 110-high grid row per visible member, matching the row's own height.
                        TeamGrid.RowDefinitions.Add(new RowDefinition { Height = 110 });
                        // The row index is the child count before this add. For example, the third
                        // visible member is added when the count is 2, so it lands in row 2. This
                        // holds only while every child of TeamGrid is one of these rows.
                        TeamGrid.Children.Add(mainStack, 0, TeamGrid.Children.Count);

                        viewsToAnimate.Add(mainStack);
                    }
                }

                // The flag is saved before the popup is awaited, so the hint appears at most once
                // per install, however the popup ends.
                if (!FavouriteStylistStorage.HasPopupDisplayed())
                {
                    FavouriteStylistStorage.SavePopupDisplayed();
                    // Awaited, so the row animations below start only after the push call returns.
                    await PopupNavigation.Instance.PushAsync(new PopUps.AlertPopup("Click on the stars to mark a stylist to your favourite", "Ok"));
                }

                // Rows animate strictly one after another: 300 ms each plus a 50 ms pause. For
                // example, five visible rows take about 5 × 350 = 1750 ms in total. With no
                // visible members the loop does nothing.
                foreach (StackLayout view in viewsToAnimate)
                {
                    await view.ScaleYTo(1, 300, Easing.CubicInOut);
                    await Task.Delay(50);
                }
            }
        }

        /// <summary>
        /// Returns a built-in bio for a first name, or an empty string when no key matches. The
        /// result is five sections joined by _separator: display name, role, description, a
        /// personal-statement heading and the statement. Paragraphs inside a section are split with
        /// Environment.NewLine. Matching is by substring, not equality, so any first name that
        /// contains a key anywhere matches it.
        /// </summary>
        string GetHabBio(string name)
        {
            // Lowercasing makes the keys below match regardless of the name's letter case. A null
            // name would throw here, so callers must pass a non-null first name.
            name = name.ToLower();
            // Keys are tested in this fixed order and the first hit returns at once. A name
            // containing two keys always gets the bio of the earlier one.
            if (name.Contains("theo"))
            {
                return "THEO MARLOWE" + _separator + "Owner & Creative Director" + _separator + "Theo is an award-winning hair stylist whose creativity and innovative designs have inspired international campaigns and brands globally. Whilst Theo’s work has attracted numerous international and high profile clients, it is his roots in South London and the capital’s vibrant street culture that inspire his visions." + Environment.NewLine + "Theo began his hairdressing career in a royal-warranted Mayfair salon, where he trained and developed his skills in finishing techniques. In 1999, Theo joined an emerging salon group where he studied technical cutting and colouring in depth. Theo quickly proved himself to be an inspiring member of the Artistic Team and travelled the world as an Artistic Director, working on campaigns, product development and educational media for a variety of global brands, at international shows and for brand imagery design." + Environment.NewLine + "At just 23 years old, Theo won the prestigious Newcomer of the Year award at the British Hairdressing Awards and was honoured as a member of the 2004 Fellowship F.A.M.E team." + Environment.NewLine + "Since 2010, Theo has also worked as a freelance session stylist, with his editorial work featuring in publications that include ES Magazine, Elle, In Style, Indie, Wonderland, Dazed, Beat, Nylon, Hope St, DIY, Vision China, Vogue Ukraine, Emirates Woman, ELLE Vietnam, HUF, Sid, Fault, Rough, Notion, Vice, Glassbook and Id-Online." + Environment.NewLine + "Theo’s clients have included: Make Up For Ever, Google, Samsung, Max Factor, L’Oreal, Goldwell, Atlantic Records, Tom Ford, PPQ, Pam Hogg, Yohji Yamamoto, Issey Miyake, Qasimi Homme, Belle Sauvage, Kristian Aadnevik, Kansai Yamamoto and Horace. He has also styled a growing celebrity list that includes: Dua Lipa, Erin O’Conner, Gwendoline Christie, Alice Dellal, Jessie J, Daisy Lowe, Emma Willis, Jaimie Alexander, Charli XCX, Rizzle Kicks, Jaimie Winstone, Laura Whitmore and Caroline Flack, to name a few." + Environment.NewLine + "Theo works closely with Davines, the leading sustainable brand in beauty. As an editorial and educational creative, the brands Theo works with must align with his vision." + _separator + "Personal Statement" + _separator + "\"Hairdressing is my vocation and I love working in the salon environment. I feel so honoured to have such wonderful and supportive clients. I am very honest and open, approaching everything I do with love and passion. I promise I will always give you my best when I’m cutting, colouring or styling your hair. I am driven by my love of hair, fashion and people, my enthusiasm and inspirations are forever evolving and I see the beauty in everyone.\"";
            }
            // Every one of the sixteen branches builds the same five-section layout with four
            // separators. Only the heading text of the fourth section differs in spelling, letter
            // case or trailing space.
            if (name.Contains("nora"))
            {
                return "NORA" + _separator + "DIRECTOR – Colour & Cut" + _separator + "Nora is an accomplished cutting expert and an instinctive hair-up specialist.These skills have lead to Nora working with high-end designer brands including a regular and long standing relationship with Tom Ford. " + Environment.NewLine + "Nora’s true passion is working in the salon with her extensive regular client base where she can express her individual and creative brilliance. A bespoke and honest approach to customer service and clear communication is at the heart of Nora’s working philosophy." + _separator + "Personal Statement " + _separator + "\"Listening carefully to understand a client’s concerns, their particular needs and making them feel comfortable is extremely important to me. The hairdresser and client relationship is built on trust. Clients should feel confident that they can always rely on our skills and discretion.\"" + Environment.NewLine + "\"I have grown so much since I first started out on my hairdressing career. Working alongside so many talented people has given me the experience to develop and grow my skillset. Hairdressing is my passion and each day brings new excitement and the chance to build relationships with clients and fellow team members.\"";
            }
            if (name.Contains("ivy"))
            {
                return "IVY" + _separator + "DIRECTOR – Colour & Cut" + _separator + "Ivy is a skilled, accomplished cutter and a colour expert who holds a degree in colour, her balayage game is second to none and is fast becoming her trade mark, leading to her being named by Harpers Bizarre as in their prestigious \"London’s Best Colourist List\". Above all Ivys biggest goal is to give every client a warm welcome and exceptional salon visit. She makes sure to understand each clients needs and expectations, firstly listening then giving honest advice depending on style, face shape, lifestyle and suitability. Ivy says \"I believe this is the key to a great personalised, tailor made hair cut and colour.\" " + Environment.NewLine + "Ivy works alongside the FOX & FERN Art Team, contributing towards industry shows, Award entries, the salon campaign shoots and the Tom Ford Sales Campaigns. On top of all of this Ivy still finds time to give back, delivering colour education on our Apprenticeship programme, guiding our assistants on their journey to becoming future Fox & Fern Stylists." + _separator + "Personal Statement" + _separator + "My passions and interests arise from the artistry, knowledge and science behind colour. " + Environment.NewLine + "I can honestly say that I love what I do. One of the greatest aspects of the industry is that you never stop learning; I am always looking for new and exciting ways to grow as a stylist. I feel privileged to work with some of the best in the business and better still can genuinely call the gang at FOX & FERN my friends\"";            
            }
            if (name.Contains("clara"))
            {
                return "CLARA" + _separator + "Colour Director – Colour & Cut" + _separator + "Clara is more than a hairstylist, expressing her genuine passion for creating the perfect cut and colour for a client she is adamant that this is not the whole package. From the moment a client walks in the door, Clara is already using her intuition to understand not only their desires and needs, but their personality; adjusting her approach appropriately to suit. “Making a client feel completely at ease is imperative when having an initial consultation”, says Clara. \"You need to build real trust and honesty because it’s only then that a client will believe in your advice\"." + Environment.NewLine + "Alongside running a busy salon column Clara Heads Up our Apprenticeship programme, delivering cutting education and guiding our assistants on their journey to becoming future Fox & Fern Stylists." + Environment.NewLine + "Clara scooped up the title of Visionary 2020 at the prestigious Creative Head Magazine Awards, adding to With an array of merits to her name, Clara was part of Wella Generation Now 2013, the Fame team 2015 and twice nominated as the UK Finalist for the Wella Trendvision Award, as well as assisting countless times at London Fashion Week. Loving the variety of work that hairstyling brings, Clara enthuses that every client, whether famous, a model or a regular client, are treated with the same dedication and attention. Clara loves nothing more than finding out about what makes her clients tick, ensuring she creates a cut and colour that exceeds expectation and that upon leaving the salon, every client feels uniquely cared for." + _separator + "Personal Statement" + _separator + "\"I’m passionate about people, ensuring my clients always enjoy the whole experience of visiting the salon. It’s not just about the hair, it’s about the client feeling looked after. Working in partnership with them to truly understand what they are looking for and how they wish to feel, it’s then that we can get down to finding the right cut, colour and products to match. Along with a good injection of fun, good conversation and plenty of refreshments, it’s the perfect recipe for a happy client.\"";
            }
            if (name.Contains("greta"))
            {
                return "GRETA" + _separator + "Director – Cut and Colour" + _separator + "Greta identifies as a strong, confident all rounder with exceptional skills in cut, colour and blow drying. Cutting is her true love, particularly when she is creating strong structured shapes." + Environment.NewLine + "Greta loves making people feel great about themselves, bringing out their inner confidence and style. Working with clients from all walks of life inspires her creativity that she loves to share with the rest of the team." + Environment.NewLine + "To ensure you get the best out of your salon visit Greta will endeavour to help her clients feel at ease by taking time to listen, consider your lifestyle then working with you so you leave happy with something to be proud to wear every day." + Environment.NewLine + "Greta works alongside the FOX & FERN Art Team, contributing towards industry shows, Award entries, the salon campaign shoots. She secured herself a place on the highly competitive mentoring programme, The Fellowship for British Hairdressings Colour Project 2020/21." + _separator + "Personal Statement" + _separator + "\"Be yourself, be brave to be different, stand out from the rest.\"";
            }
            if (name.Contains("maeve"))
            {
                return "MAEVE" + _separator + "Master Stylist" + _separator + "Maeve has made a welcome return to FOX & FERN. After taking four years out to travel and live in Hong Kong, the team and clients are delighted to see her back in London." + Environment.NewLine + "Colour has always been Maeve’s strength and direction but she loves every aspect of salon life. Interacting with clients, working with the team and supporting the next generation of FOX & FERN stylists, Maeve’s energy and enthusiasm for hair are infectious." + Environment.NewLine + "A source of inspiration and a creative understanding of translating trends demonstrates the strong partnership between Maeve and FOX & FERN. Seeing Maeve in action, listening deeply to her client’s needs and exceeding their expectations, while ensuring the best possible salon journey, it is obvious that she takes great pleasure in making people feel good about themselves." + _separator + "Personal Statement" + _separator + "\"I am a very passionate, creative person and proud to be a hairstylist. I am lucky enough to love my work and feel hairdressing is more than a job to me. After 20 years in the industry, I still love it as much as I did from day 1. Education is so important to me, we can never stop learning and sharing knowledge. Being able to build relationships with my clients has to be one of the best parts of the job, truly understanding their hair needs and making friends along the way.\"";
            }
            // The returned string is not trimmed or checked, so any text placed here reaches the
            // popup exactly as written, separators included.
            if (name.Contains("lena"))
            {
                return "LENA" + _separator + "Salon Stylist" + _separator + "At FOX & FERN, client appreciation is at the core of our ethos and Lena K embodies this with genuine and compassionate connection. Empowering and educating clients, Lena K ensures that you’ll leave the salon not only with great hair but with the knowledge and confidence to effortlessly maintain your look between appointments. \"I’m a big believer in making time each client deserves. To communicate effectively is to actively listen. Once I fully understand the needs and expectations of my client, then I can begin creating the desired result that will work for them.\"" + Environment.NewLine + "Through years of dedication and extensive training, Lena K has honed her skills in the art of cutting, styling, and editorial work. Shooting for Vogue or creating looks for premiers and weddings, Lena embraces the individuality of each client. She specialises in cutting curly texture and afro hair and provides practical solutions for everyday hair care." + _separator + "Personal Statement" + _separator + "\"I love the transformation process, specifically when the client says they never thought their hair could be like this! Getting to know your client and how you can make such positive changes in how they feel about themselves is the most rewarding part of being a stylist. Helping someone find their inner glam is what I’m here for.\"";
            }
            if (name.Contains("bryony"))
            {
                return "BRYONY" + _separator + "Stylist" + _separator + "Bryony secured her place within the salon after graduating from an intense three-year course in all aspects of hairdressing. Her talent and enthusiasm have impressed the FOX & FERN team since starting with us in 2020, and it’s a joy to see her on the salon floor full-time." + Environment.NewLine + "Bryony is committed to offering the ultimate salon experience and enjoys working with a diverse clientele. Her passion for colour, especially highlights and balayage, shines through, while her communication skills complement FOX & FERN’s ethos of listening, acknowledging, and understanding the needs of a client." + _separator + "Personal Statement" + _separator + "\"I’ve really enjoyed the education I’ve received at FOX & FERN for the last three years. Working closely with the team and developing my technical and interpersonal skills has grown me as a stylist and a person. I’m excited to build my clientele, meet new people and forge lasting relationships\"";
            }
            if (name.Contains("owen"))
            {
                return "OWEN HALE" + _separator + "Salon Manager" + _separator + "A welcome addition to the FOX & FERN team, Owen Hale brings with him a wealth of experience to his position as Front of House. His calm and welcoming demeanour complements the salon atmosphere, while his dedication to supporting the creative team generates a joyful experience for all." + Environment.NewLine + "Owen knows exceptional customer service comes from a seamless journey through the salon. From the moment you enter, to the final exchange he will ensure that you are well looked after. Attention to detail is his thing so while no two days are the same, you know that with Owen you will always receive the highest standard of care when visiting FOX & FERN." + _separator + "Personal Statement" + _separator + "\"After 12 years in the hair industry the level of creativeness I see on a day-to-day basis never ceases to amaze me. Watching the care and attention to detail that our FOX & FERN stylists put into their work inspires me to always give 100%.\"";
            }
            if (name.Contains("petra"))
            {
                return "PETRA" + _separator + "Front of House" + _separator + "A customer care specialist, Petra brings a wealth of experience to her position as Front of House in the Fitzrovia salon. Having worked in various industries, Petra has gained knowledge and training in a section of customer service practices, allowing her to create the perfect, bespoke approach for our FOX & FERN guests." + Environment.NewLine + "Always professional, Petra loves interacting with guests and team members, supporting the needs of both to ensure a flawless client experience. Understanding the value of our guest’s time, she efficiently handles all aspects of the salon journey in a pleasant and approachable manner." + _separator + "Personal Statement" + _separator + "\"I am continuously keen to learn and grow, and FOX & FERN are an important part of that journey. My goal has always been to give guests a relaxing experience and the best customer care that I can. I enjoy seeing how happy guests are after having their hair done by the FOX & FERN.\"";
            }
            // A separator typed inside any text section would add an extra section, so bio text
            // must not contain the marker held in _separator.
            if (name.Contains("willa"))
            {
                return "WILLA" + _separator + "Master Stylist – Colour & Cut" + _separator + "With a colour degree to her name, Willa fits into the FOX & FERN team perfectly. Her technical excellence is key to her loyal clientele and enables her to offer the ultimate salon experience. Willa believes you never stop learning, and loves to share with the team." + Environment.NewLine + "Providing undivided attention throughout your appointment, Willa insures that you will leave the salon knowing she has put her knowledge, effort and passion into creating the best outcome tailored to you." + _separator + "PERSONAL STATEMENT" + _separator + "\"I go the extra mile to make my clients happy. I strive to achieve technical excellence. I enjoy the time spent at work and get a buzz from helping people feel beautiful. I am passionate about colour and the science behind it all; my colour degree has given me the confidence and knowledge to know that I can give every client the finest bespoke service they can have. I get up each day looking forward to making people feel good about their look. Hair is the crown you wear every day so making sure it looks and you feel your best is what drives me.\"";
            }
            if (name.Contains("felix"))
            {
                return "FELIX" + _separator + "Director – Colour & Cut" + _separator + "Felix is the man! Truly passionate about all areas of the industry so you’re in safe hands weather your looking for a precision haircut, perfect balayage or a glammed up bouncy blow out. an is a cutting expert having previously educated for major Uk brands." + Environment.NewLine + "Felix loves getting to know his guests on a personal level whilst working together to understand their needs so he can best visualise how to deliver outstanding results every time. Havening the ability to express himself creatively through his work is truly fulfilling so Felix thrives on the overall satisfaction from delighting his clients and making them feel fabulous." + Environment.NewLine + "Felix takes great pride in his work, guiding his guests through the entire salon experience so will ensure you are always topped up with refreshments and feeling pampered at all times." + _separator + "Personal Statement" + _separator + "\"11 years into my career as a hairstylist, I’m still as excited, passionate and in love with it as when I first started out. My clients are treated as friends and I believe they deserve the best from me and their experience. Whether my appointment is with a regular or someone new, I love that I have the opportunity to turn their day around and make them feel fabulous.\"";
            }
            if (name.Contains("hazel"))
            {
                return "HAZEL" + _separator + "Director – Colour & Cut" + _separator + "Hazel’s determination to be the best is why she is in demand. Creating beautiful hair, both in the salon and assisting on photographic shoots, her commitment to producing a breathtaking result is contagious." + Environment.NewLine + "Good manners and strong communication skills allow Hazel to build long-lasting relationships. Hazel loves nothing more than the buzz of working in a salon, which is why our clients adore her. Bouncing ideas and energy off the FOX & FERN team, she takes inspiration and new learnings from the salon environment. While Hazel feels her strongest assets are in colour, particularly balayage techniques, it is her beautiful finishing skills that she appreciates the most." + _separator + "Personal Statement" + _separator + "\"I love making people happy. I am passionate about making the clients experience excellent and creating magic. My aim is for the client to leave with a spring in their step, feeling amazing and confident. Being a hairdresser isn’t only about creating beautiful hair, you have the ability to make that person feel great about themselves, inside and out.\"";
            }
            if (name.Contains("iris"))
            {
                return "IRIS" + _separator + "Senior Stylist – Colour & Cut" + _separator + "Iris’s commitment to customer service reflects her high standards of hairdressing. Appreciating that great hair increases confidence within a client, Iris ensures that everyone is educated in how to care and style their hair at home. Iris is also trained in Beauty Works extensions!" + Environment.NewLine + "As a respected colourist, she loves to create a bespoke application for each appointment. This may be a subtle change in tone or producing something completely different. All of which is discussed in detail during the consultation. Iris’s listening skills guarantee you will feel relaxed and comfortable during your time at FOX & FERN." + _separator + "Personal statement" + _separator + "\"I love being part of the journey in making people look and feel great not just while they are in the salon but to give them the confidence in managing their hairstyle at home. We are on this journey together.\"";
            }
            if (name.Contains("juno"))
            {
                return "JUNO" + _separator + "Stylist – Colour & Cut" + _separator + "Juno has been a valued member of the FOX & FERN team since 2016. She started her career as Front of House and fell in love with hairdressing. The fast-pace, creative lifestyle inspired Juno to train as a hairdresser." + Environment.NewLine + "Today she puts her knowledge into practice, providing trend conscious colour and cutting services to her clients. The science behind hairdressing keeps Juno focused and her desire to continue learning is supported by those around her." + _separator + "Personal statement" + _separator + "\"Working along side some of the most talented stylists in the industry has been one of the most rewarding experiences in my career and prepared me for the salon environment. FOX & FERN feel like family to me and I look forward to getting to know more clients during my time on the salon floor.\"";
            }
            // Last key checked. A name matching none of the sixteen keys falls through to the
            // empty return below.
            if (name.Contains("cora"))
            {
                return "CORA" + _separator + "Stylist" + _separator + "Cora, a former FOX & FERN assistant, is the first ever fully graduated Stylist from the Esher salon. Since joining the salon, she has brought positive energy to everything she does and everyone she meets." + Environment.NewLine + "Working in the salon, meeting new clients and creating perfect colours is Cora’s passion. With a creative flair and the ability to understand the wants and needs of a client, she approaches her role as a Stylist with infectious joy." + _separator + "Personal Statement" + _separator + "\"My first day at FOX & FERN as an assistant was the day I fell in love with hairdressing. The team has been a massive part of my journey to becoming a stylist and I’m glad to be working alongside them every day. I enjoy spending time with clients, being creative and making them smile.\"";
            }
            // The caller treats an empty string as no match and leaves the member's existing
            // PublicNotes in place.
            return "";
        }
    }
}

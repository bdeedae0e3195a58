/*
 * Pop-up view of a salon: names, image, about text, phone, email, address, team, social media
 * entries and opening times, with Error and IsMultiSite.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class HomeSalonPopUpModel
    {
        public string Error { get; set; }
        public bool IsMultiSite { get; set; }

        public string Name { get; set; }
        public string Name2 { get; set; }
        public string ImageSource { get; set; }
        public string AboutUs { get; set; }
        public string PhoneNo { get; set; }
        public string EmailAddress { get; set; }
        public HomeSalonAddress Address { get; set; }

        public List<HomeSalonTeamMember> Team { get; set; }
        public List<HomeSalonSocialMediaView> SocialMediaViews { get; set; }
        public List<HomeSalonOpeningTime> OpeningTimes { get; set; }

    }

    public class HomeSalonSocialMediaView
    {
        public string ImgSource { get; set; }
        public string DisplayName { get; set; }
        public string URL { get; set; }
        /// <summary>
        /// Color and URL are plain strings, and nothing here checks their format.
        /// </summary>
        public string Color { get; set; }
        public string Title { get; set; }
    }

    public class HomeSalonOpeningTime
    {
        public string DayName { get; set; }
        /// <summary>
        /// Opening and closing times are kept as preformatted strings, not as times.
        /// </summary>
        public string OpeningTimeString { get; set; }
        public string ClosingTimeString { get; set; }
    }
}

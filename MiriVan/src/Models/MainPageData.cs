/*
 * Data for the main page: name, booking message, client, service categories, team members, online
 * shop flag and link, gift cards, sundries and courses, plus an Error string.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class MainPageData
    {
        public string Error { get; set; }
        public string Name { get; set; }
        public string BookingMessage { get; set; }
        public APIClient Client { get; set; }
        public List<ServiceCategory> ServiceCategories { get; set; }
        public List<TeamMember> TeamMembers { get; set; }
        public bool HasOnlineShop { get; set; }
        public string OnlineShopLink { get; set; }

        public API_GetGiftCards_Data SalonGiftCards { get; set; }

        public Sundries Sundries { get; set; }

        public API_GetCourses_Data Courses_Data { get; set; }
    }
}

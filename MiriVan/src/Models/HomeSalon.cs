/*
 * Home salon data: the salon, a multi-site flag, categorised services, questions, courses and
 * sundries. ServiceCategory also derives a sort number from its name.
 */
using System;
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class HomeSalon
    {
        public APISalon Salon { get; set; }
        public bool IsMultiSite { get; set; }
        public List<ServiceCategory> CategorisedServices { get; set; }
        public List<APIQuestion> Questions { get; set; }
        public API_GetCourses_Data Courses { get; set; }
        public Sundries Sundries { get; set; } 

        public string Error { get; set; }
    }

    public class ServiceCategory
    {
        public string CategoryName { get; set; }
        public string CategoryID { get; set; }
        public string Image { get; set; }

        public int CllCategoryOrder { get; set; }
        /// <summary>
        /// False for null, empty, or any image string containing "noimage" in any case.
        /// </summary>
        public bool HasImage { get { return !String.IsNullOrEmpty(Image) && !Image.ToLower().Contains("noimage"); } }
        public List<APIService> Services { get; set; }

        public int CategoryOrder
        {
            get
            {
                try
                {
                    // Only when App.AccountCode equals "zig001" is a number read from the name;
                    // every other account gets 0.
                    if (App.AccountCode == "zig001")
                    {
                        string numspart = "";
                        string cat = CategoryName.Trim();
                        // Collects the leading digits of the trimmed name and stops at the first
                        // non-digit: "12 Colour" gives "12", while "Cuts" gives an empty string.
                        for (int i = 0; i < cat.Length; i++)
                        {
                            char c = cat[i];
                            if (!"0123456789".Contains(c))
                                break;
                            numspart += c.ToString();
                        }

                        int num;
                        // TryParse leaves num at 0 when parsing fails, so a name with no digits,
                        // or with more digits than an int can hold, gives 0.
                        Int32.TryParse(numspart, out num);
                        return (num);
                    }
                    else
                        return 0;

                }
                catch { }

                // Reached only after an exception, for example when CategoryName is null and Trim
                // throws.
                return 0;
            }
        }
    }
}

/*
 * Team member profile with names, image, duration and price text, ordering fields and flags.
 * FullName and PriceDouble are rebuilt on every read from the stored strings.
 */
using System;

namespace MiriVan.Models
{
    public class TeamMember
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string _NickName { get; set; }
        /// <summary>
        /// Falls back to FirstName when no nickname is stored; the setter writes _NickName.
        /// </summary>
        public string NickName { get { if (String.IsNullOrEmpty(_NickName)) return FirstName; else return _NickName; } set { _NickName = value; } }
        public string PublicNotes { get; set; }

        public string Imageurl { get; set; }
        public string Duration { get; set; }
        public string Price { get; set; }
        public string FormattedPrice { get; set; }
        public double PriceDouble { get { return GetPrice(); } }

        /// <summary>
        /// Unlike ServiceCategory.HasImage, the "noimage" match here is case-sensitive.
        /// </summary>
        public bool HasImage { get { return !String.IsNullOrEmpty(Imageurl) && !Imageurl.Contains("noimage"); } }

        public string TeamMemberID { get; set; }
        public double AppointmentBookOrder { get; set; }

        public bool IsFavourite { get; set; }

        public bool Disablenewclientbookingonline { get; set; }

        public int PchOrder { get; set; }



        public string FullName { get { return GetFullName(); } }

        private string GetFullName()
        {
            string fullname = FirstName;
            if (!String.IsNullOrEmpty(NickName))
                if (!NickName.ToLower().Contains(FirstName.ToLower()))
                fullname += " \"" + NickName + "\"";
            if (!String.IsNullOrEmpty(LastName))
                fullname += $" { LastName}";
            return fullname;
        }

        public double GetPrice()
        {
            try
            {
                // Reads FormattedPrice, not Price, and drops one leading character that is neither
                // a digit nor a dot, so a one-character prefix followed by 25.00 gives 25.
                string numspart = FormattedPrice;
                if (!"0123456789.".Contains(numspart[0]))
                    numspart = numspart.Substring(1);

                bool success;
                double price;
                // Parsing follows the current culture's number format; a failed parse returns 0.
                success = Double.TryParse(numspart, out price);

                if (success)
                    return price;
                else
                    return 0;
            }
            catch
            {
                // A null or empty FormattedPrice makes numspart[0] throw, which lands here and
                // gives 0.
                return 0;
            }
        }
    }
}

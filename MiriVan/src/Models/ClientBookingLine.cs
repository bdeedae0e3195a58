/*
 * One booking line, with a check-out window computed from EndDateTime.
 */
using System;
namespace MiriVan.Models
{
    public class ClientBookingLine
    {
        public string BookingLineID { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public string Description { get; set; }

        public string TeamMember { get; set; }

        public string TeamMemberImage { get; set; }

        public DateTime EndDateTime { get; set; }

        public bool ReadyToCheckOut
        {
            get
            {
                // True only strictly between 15 minutes before and 60 minutes after EndDateTime by
                // the local clock, so an end of 14:00 gives 13:45 to 15:00. EndDateTime must be
                // set, since DateTime.MinValue minus 15 minutes throws.
                DateTime earliestCheckout = EndDateTime.AddMinutes(-15);
                if (DateTime.Now > earliestCheckout && DateTime.Now < EndDateTime.AddMinutes(60))
                    return true;
                else
                    return false;
            }
        }
    }

}

namespace MiriVan.Models
{
    /// <summary>
    /// A salon found near the user by the directory, with its distance in miles.
    /// </summary>
    public class JALMETRA_SalonNearby
    {
        public string SalonID { get; set; }
        public string AccountCode { get; set; }
        public string Name { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string ImageLink { get; set; }
        public bool HasImage { get; set; }
        public double DistanceM { get; set; }
    }
}

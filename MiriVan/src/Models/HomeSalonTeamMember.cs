namespace MiriVan.Models
{
    /// <summary>
    /// A team member in the home salon pop-up model.
    /// </summary>
    public class HomeSalonTeamMember
    {
    }
}

namespace MiriVan.Models
{
    /// <summary>
    /// The salon's address in the home salon pop-up model.
    /// </summary>
    public class HomeSalonAddress
    {
    }
}

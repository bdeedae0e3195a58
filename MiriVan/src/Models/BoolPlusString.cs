/*
 * Pairs a success flag with a message; LoginFormActionArgs builds on it.
 */
namespace MiriVan.Models
{
    public class BoolPlusString
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}

/*
 * Contract for saving, reading and deleting string values under string keys.
 */
namespace MiriVan.Interfaces
{
    public interface ILocalStorage
    {
        void Save_String(string key, string value);
        string Get_String(string key);
        void Delete_String(string key);
    }
}

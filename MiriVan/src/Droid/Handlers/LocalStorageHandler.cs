/*
 * Keeps string values in one private Android shared-preferences file, named by
 * StorageHandlerString and opened again on every call. Saving and deleting go through an editor
 * and Commit, so the write is done before the method returns.
 */
using Android.App;
using Android.Content;
using MiriVan.Interfaces;

namespace MiriVan.Droid.Handlers

{
    public class LocalStorageHandler : ILocalStorage
    {
        static readonly string StorageHandlerString = "StockApp";

        //-----------------------------------------
        // Handle Save_String()
        public void Save_String(string key, string value)
        {
            var prefs = Application.Context.GetSharedPreferences(StorageHandlerString, FileCreationMode.Private);
            var prefEditor = prefs.Edit();
            prefEditor.PutString(key, value);
            prefEditor.Commit();
        }

        //-----------------------------------------
        // Handle Get_String()
        public string Get_String(string key)
        {
            var prefs = Application.Context.GetSharedPreferences(StorageHandlerString, FileCreationMode.Private);
            // A key that was never saved, or was deleted, reads back as an empty string. Callers
            // can't tell that apart from a saved empty value.
            return prefs.GetString(key, "");
        }

        //-----------------------------------------
        // Handle Delete_String()
        public void Delete_String(string key)
        {
            var prefs = Android.App.Application.Context.GetSharedPreferences(StorageHandlerString, FileCreationMode.Private);
            var prefEditor = prefs.Edit();
            prefEditor.Remove(key);
            prefEditor.Commit();
        }
    }
}

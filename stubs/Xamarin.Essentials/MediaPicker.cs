// Stand-in for Xamarin.Essentials (its platform-neutral build has no camera or gallery): MediaPicker asks
// the phone's file chooser (the FileChooser hook) for a file; a relative path is taken from the phone's
// storage folder (setting PHONE_STORAGE, default ./phone-storage). Null from the chooser is a cancel.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        /// <summary>Set by the phone: returns the path of the file the user names, or null when cancelled.</summary>
        public static Func<Task<string>> FileChooser;

        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            return ChooseAsync();
        }

        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null)
        {
            return ChooseAsync();
        }

        static async Task<FileResult> ChooseAsync()
        {
            var chooser = FileChooser;
            if (chooser == null)
                return null; // no way for the user to pick: as if cancelled
            string path = await chooser();
            if (string.IsNullOrWhiteSpace(path))
                return null;
            if (!Path.IsPathRooted(path))
            {
                var storage = Environment.GetEnvironmentVariable("PHONE_STORAGE");
                if (string.IsNullOrWhiteSpace(storage))
                    storage = "phone-storage";
                path = Path.Combine(storage, path);
            }
            path = Path.GetFullPath(path);
            if (!File.Exists(path))
                throw new FileNotFoundException("No such file on the phone", path);
            return new FileResult(path);
        }
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }
        public string FileName { get; set; }

        public Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }
}

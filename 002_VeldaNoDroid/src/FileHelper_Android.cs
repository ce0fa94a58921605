/*
 * Copies a file into the app's Personal folder for shared code that resolves this class through
 * DependencyService.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Provider;
using Xamarin.Forms;
using VeldaNo.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(VeldaNo.Droid.FileHelper_Android))]

namespace VeldaNo.Droid
{
    class FileHelper_Android : IFileHelper
    {
        public FileHelper_Android()
        {
        }

        /// <summary>
        /// Returns the new full path, or an empty string when the source does not exist; for
        /// example destinationFilename "a.jpg" gives the Personal folder path joined with a.jpg.
        /// With overwrite false, an existing destination makes File.Copy throw.
        /// </summary>
        public string CopyFile(string sourceFile, string destinationFilename, bool overwrite = true)
        {
            if (!System.IO.File.Exists(sourceFile))
            {
                return string.Empty;
            }

            var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), destinationFilename);

            System.IO.File.Copy(sourceFile, path, overwrite);

            return path;
        }

        public string GetImagesFolder(string folderName)
        {
            throw new NotImplementedException();
        }
    }
}

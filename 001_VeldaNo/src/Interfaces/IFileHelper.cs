/*
 * Copies a file and resolves an images folder; CopyFile overwrites unless told not to.
 */
namespace VeldaNo.Interfaces
{
    public interface IFileHelper
    {
        string CopyFile(string sourceFile, string destinationFilename, bool overwrite = true);

        string GetImagesFolder(string folderName);
    }
}

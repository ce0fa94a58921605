/*
 * Two async getters return path strings. Such a path can then be passed to GetImageSource for a
 * Xamarin.Forms ImageSource, or to GetImageReal for a bool.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VeldaNo.Interfaces
{
    public interface IPhotoPickerService
    {
        Task<string> GetImagePathAsync();

        Task<string> GetPhotoPathAsync();

        ImageSource GetImageSource(string path);

        bool GetImageReal(string path);
    }
}

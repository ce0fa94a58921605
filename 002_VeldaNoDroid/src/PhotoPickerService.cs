/*
 * Starts gallery and camera picks for shared code through MainActivity.Instance and hands back the
 * result as a Task. Each start method calls StartActivityForResult with MainActivity's request
 * code, then installs a new PickImageTaskCompletionSource whose task MainActivity.OnActivityResult
 * completes. Because the source is shared, a new request replaces any pending one. The class also
 * checks files, loads image sources and scales JPEG data.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using VeldaNo.Interfaces;
using Xamarin.Forms;
using Java.IO;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;
using System.IO;


[assembly: Xamarin.Forms.Dependency(typeof(VeldaNo.Droid.PhotoPickerService))]

namespace VeldaNo.Droid
{
    public class PhotoPickerService : IPhotoPickerService
    {
        public Task<string> GetImagePathAsync()
        {
            var imageIntent = new Intent();
            imageIntent.SetType("image/*");
            imageIntent.SetAction(Intent.ActionGetContent);
            MainActivity.Instance.StartActivityForResult(
               Intent.CreateChooser(imageIntent, "Select Picture"), MainActivity.PickImageId);

            MainActivity.Instance.PickImageTaskCompletionSource = new TaskCompletionSource<string>();

            return MainActivity.Instance.PickImageTaskCompletionSource.Task;
        }

        /// <summary>
        /// Any exception counts as missing; File.Exists itself returns false for null or empty
        /// paths.
        /// </summary>
        public bool GetImageReal(string path)
        {
            try
            {
                return System.IO.File.Exists(path);
            }
            catch
            {
                return false;
            }
        }
        public ImageSource GetImageSource(string path)
        {            
            try
            {
                ImageSource i = ImageSource.FromFile(path);
                System.GC.Collect();
                return i;
            }
            catch (Exception ex)
            {
                // On failure the source is built from a null path instead of the exception
                // propagating.
                return ImageSource.FromFile(null);
            }
        }



        //Resizing the image to a smaller one
        public static byte[] ResizeImageAndroid(byte[] imageData, float width, float height, int quality)
        {
            // Load the bitmap 
            Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);

            // The longer side is scaled to its target: a 4000×3000 image with width 800 gives
            // scale 0.2 and 800×600; a 3000×4000 image with height 600 gives 0.15 and 450×600. A
            // square image uses the height.
            float originalWidth = originalImage.Width;
            float originalHeight = originalImage.Height;

            float scaleFactor = 0f;

            if (originalWidth > originalHeight)
            {
                scaleFactor = width / originalWidth;
            }
            else
            {
                scaleFactor = height / originalHeight;
            }

            float scaledHeight = originalHeight * scaleFactor;
            float scaledWidth = originalWidth * scaleFactor;

            // Casting to int truncates the scaled sizes; filter false skips bilinear filtering.
            Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)scaledWidth, (int)scaledHeight, false);

            using (MemoryStream ms = new MemoryStream())
            {
                // Quality is the JPEG compression quality from 0 to 100; both bitmaps are recycled
                // only after the bytes are written to the stream.
                resizedImage.Compress(Bitmap.CompressFormat.Jpeg, quality, ms);
                originalImage.Recycle();
                resizedImage.Recycle();
                System.GC.Collect();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Returns the path chosen here, not a value from the camera, or null when the capture was
        /// cancelled.
        /// </summary>
        public async Task<string> GetPhotoPathAsync()
        {
            // Seconds in the name keep captures taken within the same minute from sharing a file.
            var filename = "MedicalExpense-" + DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss") + ".jpg";
            // The MedicalExpenses folder under the external storage root is created on first use.
            var photoFolder = new Java.IO.File(Environment.ExternalStorageDirectory, "/Pictures/MedicalExpenses");
            if (!photoFolder.Exists())
            {
                photoFolder.Mkdirs();
            }
            string filePath = Environment.ExternalStorageDirectory + "/Pictures/MedicalExpenses/" + filename;
            Java.IO.File photoFile = new Java.IO.File(filePath);

            Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
            intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, Uri.FromFile(photoFile));
            intent.PutExtra("FilePath", filePath);
            MainActivity.Instance.StartActivityForResult(intent, MainActivity.TakePhotoId);

            MainActivity.Instance.PickImageTaskCompletionSource = new TaskCompletionSource<string>();

            return await MainActivity.Instance.PickImageTaskCompletionSource.Task == null ? null : filePath;
        }
    }
}

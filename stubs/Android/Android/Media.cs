// Stands in for Android.Provider, Android.Database and Android.Graphics (Mono.Android): the device's media store.
using System;
using System.Collections.Generic;
using Android.Database;

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                private static readonly List<string> _paths = new List<string>();

                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");

                public static class InterfaceConsts
                {
                    public const string Data = "_data";
                }

                // Puts a picture into the store and returns its _id.
                internal static int Add(string path)
                {
                    _paths.Add(path);
                    return _paths.Count;
                }

                internal static void Reset()
                {
                    _paths.Clear();
                }

                // A downloads document "raw:<path>" is the file itself.
                internal static string PathOf(Android.Net.Uri uri)
                {
                    var id = DocumentsContract.GetDocumentId(uri);
                    return id.StartsWith("raw:") ? id.Substring(4) : _paths[int.Parse(id.Split(':')[1]) - 1];
                }

                internal static ICursor Query(Android.Net.Uri uri, string[] selectionArgs)
                {
                    if (uri.ToString() != ExternalContentUri.ToString())
                    {
                        // A document uri: one row whose first column is the document id.
                        return new Cursor(new[] { "document_id" }, new List<string[]> { new[] { DocumentsContract.GetDocumentId(uri) } });
                    }
                    var rows = new List<string[]>();
                    for (var i = 0; i < _paths.Count; i++)
                    {
                        if (selectionArgs == null || selectionArgs[0] == (i + 1).ToString())
                        {
                            rows.Add(new[] { (i + 1).ToString(), _paths[i] });
                        }
                    }
                    return new Cursor(new[] { "_id", InterfaceConsts.Data }, rows);
                }
            }
        }
    }

    public static class DocumentsContract
    {
        public static string GetDocumentId(Android.Net.Uri documentUri)
        {
            var text = documentUri.ToString();
            // Any uri gives its last path segment, unescaped, in this stub; Android takes the
            // segment after "document" (or after "tree/…/document") and throws
            // IllegalArgumentException for a uri that is not a document uri.
            return Uri.UnescapeDataString(text.Substring(text.LastIndexOf('/') + 1));
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToFirst();
        string GetString(int columnIndex);
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
    }

    internal class Cursor : ICursor
    {
        private readonly string[] _columns;
        private readonly List<string[]> _rows;
        private int _position = -1;

        public Cursor(string[] columns, List<string[]> rows)
        {
            _columns = columns;
            _rows = rows;
        }

        public bool MoveToFirst()
        {
            _position = 0;
            return _rows.Count > 0;
        }

        public string GetString(int columnIndex)
        {
            return _rows[_position][columnIndex];
        }

        public int GetColumnIndex(string columnName)
        {
            return Array.IndexOf(_columns, columnName);
        }

        public int GetColumnIndexOrThrow(string columnName)
        {
            var index = GetColumnIndex(columnName);
            if (index < 0)
            {
                // This stub throws System.ArgumentException, where Mono.Android raises
                // Java.Lang.IllegalArgumentException for a missing column.
                throw new ArgumentException("column '" + columnName + "' does not exist");
            }
            return index;
        }

        public void Dispose()
        {
        }
    }
}

namespace Android.Graphics
{
    // No image codec exists on this stand-in; nothing in the app calls these at run time.
    public class Bitmap
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        public enum CompressFormat
        {
            Jpeg
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            throw new NotSupportedException("no image codec on this device stand-in");
        }

        public bool Compress(CompressFormat format, int quality, System.IO.Stream stream)
        {
            throw new NotSupportedException("no image codec on this device stand-in");
        }

        public void Recycle()
        {
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            throw new NotSupportedException("no image codec on this device stand-in");
        }
    }
}

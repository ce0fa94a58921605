// Stands in for Java.IO.File (Mono.Android): a path on the device's storage.
using System.IO;

namespace Java.IO
{
    public class File
    {
        public File(string pathname)
        {
            // GetFullPath collapses . and .. segments, which Java's AbsolutePath keeps.
            AbsolutePath = Path.GetFullPath(pathname);
        }

        public File(File parent, string child)
        {
            AbsolutePath = Path.GetFullPath(parent.AbsolutePath + "/" + child.TrimStart('/'));
        }

        public string AbsolutePath { get; }

        public bool Exists()
        {
            return System.IO.File.Exists(AbsolutePath) || Directory.Exists(AbsolutePath);
        }

        public bool Mkdirs()
        {
            if (Directory.Exists(AbsolutePath))
            {
                return false;
            }
            Directory.CreateDirectory(AbsolutePath);
            return true;
        }

        public override string ToString()
        {
            return AbsolutePath;
        }
    }
}

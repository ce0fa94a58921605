// Stands in for Android.OS, Android.Runtime, Android.Util, Android.Views and Android.Net (Mono.Android).
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms.Platform.Android;

namespace Android.OS
{
    public class Bundle
    {
        internal Dictionary<string, string> Values { get; } = new Dictionary<string, string>();

        public void PutString(string key, string value)
        {
            Values[key] = value;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (var pair in Values)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
            return "{" + string.Join(", ", parts) + "}";
        }
    }

    public static class StrictMode
    {
        /// <summary>
        /// The policy is dropped here; Android applies it to the process.
        /// </summary>
        public static void SetVmPolicy(VmPolicy policy)
        {
        }

        public sealed class VmPolicy
        {
            public sealed class Builder
            {
                public VmPolicy Build()
                {
                    return new VmPolicy();
                }
            }
        }
    }

    public static class Environment
    {
        // The device's shared storage, under the device folder.
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Path.Combine(AndroidDevice.DataDirectory, "sdcard"));
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        // Resource ids are already final here; nothing to update.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Util
{
    public enum LogPriority
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6
    }

    public class DisplayMetrics
    {
        public float Density { get; set; } = 2;
        public float ScaledDensity { get; set; } = 2;
    }
}

namespace Android.Views
{
    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Display
    {
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            // Always 2 in this stub, whatever the display; Android fills in the metrics of the
            // device's display.
            outMetrics.Density = 2;
            outMetrics.ScaledDensity = 2;
        }
    }

    internal class WindowManager : IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        /// <summary>
        /// Unlike Android's Uri.Path, this path is not percent-decoded, and a non-file string that
        /// System.Uri cannot read as absolute throws.
        /// </summary>
        public string Path => _text.StartsWith("file://") ? _text.Substring("file://".Length) : new System.Uri(_text).AbsolutePath;

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri("file://" + file.AbsolutePath);
        }

        public override string ToString()
        {
            return _text;
        }
    }
}

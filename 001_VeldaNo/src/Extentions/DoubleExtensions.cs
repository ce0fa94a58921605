/*
 * Clamp limits a value to [min, max]: 5.Clamp(0, 3) gives 3.
 */
using System;

namespace VeldaNo.Extentions
{
    public static class DoubleExtensions
    {
        public static double Clamp(this double self, double min, double max)
        {
            return Math.Min(max, Math.Max(self, min));
        }
    }
}

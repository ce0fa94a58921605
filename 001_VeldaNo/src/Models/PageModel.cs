/*
 * Pairs a title with the Type of the page it targets.
 */
using System;

namespace VeldaNo.Models
{
    public class PageModel
    {
        public string Title { get; set; }
        public Type TargetType { get; set; }
    }
}

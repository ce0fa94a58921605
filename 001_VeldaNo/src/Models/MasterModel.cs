/*
 * A menu entry: a target type for its header, text, a link type and redirect, a brand name and a
 * FirebaseID, plus App.Branding, which JSON skips.
 */
using Newtonsoft.Json;
using System;
using VeldaNo.Branding;
using VeldaNo.Enums;

namespace VeldaNo.Models
{
    public class MasterModel
    {
        public Type HeaderTargetType { get; set; }
        public string Information { get; set; }
        public MenuLinkType LinkType { get; set; }
        public string Redirect { get; set; }
        public string BrandName { get; set; }
        public string FirebaseID { get; set; }

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }
}

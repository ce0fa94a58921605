/*
 * The network links reply: a success flag and the list of links.
 */
using System.Collections.Generic;

namespace VeldaNo.Models
{
    public class NetworkLinksResultsModel
    {
        public bool IsSuccess { get; set; }
        public List<NetworkLinksModel> NetworkLinks { get; set; }
    }
}

/*
 * Wraps the message center's messages in a single list.
 */
using System.Collections.Generic;

namespace VeldaNo.Models
{
    public class MasterMessageModel
    {
        public List<MessageCenterModel> Messages { get; set; }
    }
}

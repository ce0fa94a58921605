/*
 * An error log entry bundling client and device details with a message and the exception.
 */
using System;

namespace VeldaNo.Models
{
    public class ErrorLogModel
    {
        public Client Client { get; set; }
        public Host Host { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }
}

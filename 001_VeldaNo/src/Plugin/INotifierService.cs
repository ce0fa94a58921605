/*
 * Shows a titled notification, optionally at a DateTime, and cancels one by its int id. The id
 * defaults to 0 in the shorter Show overload.
 */
using System;

namespace VeldaNo.Plugin
{
    public interface INotifierService
    {
        void Show(string title, string body, int id = 0);
        void Show(string title, string body, int id, DateTime notifyTime);
        void Cancel(int id);
    }
}

/*
 * Detaches a handler for a ServiceType, despite the parameter being named location, and reports
 * location availability.
 */
namespace VeldaNo.Interfaces
{
    public interface IHandleEvent
    {
        void DetachHandler(Enums.ServiceType location);
        bool IsLocationEnabled();
    }
}

/*
 * A single parameterless void method; all of the setup is left to the implementation.
 */
namespace VeldaNo.Interfaces
{
    public interface IGeoFence
    {
        void GeofenceService();
    }
}

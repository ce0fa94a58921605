/*
 * Asks an implementation to open a URI and reports the result as a bool.
 */
namespace VeldaNo.Interfaces
{
    public interface IExternalApplication
    {
        bool OpenExternalApplication(string uri);
    }
}

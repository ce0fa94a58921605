/*
 * Declares GetVersionDetail, which returns a Client model; implementations choose where it comes
 * from.
 */
using VeldaNo.Models;

namespace VeldaNo.Interfaces
{
    public interface IClientVersion
    {
        Client GetVersionDetail();
    }
}

/*
 * Reports whether the agent holds a valid licence.
 */
namespace Fta.Core
{
    public interface ILicenseManager
    {
        bool LicenseValidity();
    }
}

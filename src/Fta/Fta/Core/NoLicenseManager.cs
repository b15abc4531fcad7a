/*
 * Licence manager that always reports no valid licence.
 */
namespace Fta.Core
{
    public class NoLicenseManager : ILicenseManager
    {
        public bool LicenseValidity()
        {
            return false;
        }
    }
}

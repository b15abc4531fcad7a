/*
 * Asks the licensing client whether the FileTransferAgent product licence is valid.
 */
using Licensing;

namespace Fta.Core
{
    public class FtaLicenseManager : ILicenseManager
    {
        public bool LicenseValidity()
        {
            return LicenseServiceClient.IsLicenseValid("FileTransferAgent");
        }
    }
}

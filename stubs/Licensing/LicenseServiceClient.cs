// Stand-in for Torbetor's licence service, which can't be had here: it always refuses.
namespace Licensing
{
    public static class LicenseServiceClient
    {
        public static bool IsLicenseValid(string product)
        {
            return false;
        }
    }
}

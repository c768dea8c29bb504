// Stands in for Syncfusion.Licensing: no licence key is held here, so none is accepted and the
// licence stays unregistered; DocIORenderer marks every PDF it renders as an evaluation copy.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}

// Stand-in for the WAC portal client: WAC.Applications.Global.Portal.PortalRequest. There is no portal here:
// desktop notifications are not started, and every activation or licence question is answered no.
namespace WAC.Applications.Global.Portal
{
    public static partial class PortalRequest
    {
        public static void StartDesktopnotifications()
        {
        }

        public static bool IsPortalDaltetecPelriroBetaKeyActivated()
        {
            return false;
        }
    }
}

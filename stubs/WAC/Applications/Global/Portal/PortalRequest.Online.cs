// Stand-in for the WAC portal client: WAC.Applications.Global.Portal.PortalRequest, the online activation
// question of the navigation module. There is no portal here, so nothing is activated.
namespace WAC.Applications.Global.Portal
{
    public static partial class PortalRequest
    {
        public static bool IsPelriroOnlineActivated()
        {
            return false;
        }
    }
}

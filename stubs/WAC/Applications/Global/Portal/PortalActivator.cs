// Stand-in for the WAC portal client: WAC.Applications.Global.Portal.PortalActivator, the licence kind of the
// installation. There is no portal here, and a licence stand-in refuses: the licence is an SME licence, so that
// without online activation (PortalRequest.IsPelriroOnlineActivated) sending to AOC stays refused.
namespace WAC.Applications.Global.Portal
{
    public class PortalActivator
    {
        public bool LizenzIstSme()
        {
            return true;
        }
    }
}

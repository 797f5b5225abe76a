// Stand-in for the WAC portal client: WAC.Applications.Global.Portal.PortalActivator, the licence kind of the
// installation. There is no portal here, so the licence is not an SME licence.
namespace WAC.Applications.Global.Portal
{
    public class PortalActivator
    {
        public bool LizenzIstSme()
        {
            return false;
        }
    }
}

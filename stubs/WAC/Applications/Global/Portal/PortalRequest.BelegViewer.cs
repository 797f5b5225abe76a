// Stand-in for the WAC portal client (PortalRequest), the receipt viewer's questions: there is no
// portal here, so no product is activated and no user has an activated portal login.
namespace WAC.Applications.Global.Portal
{
    public static partial class PortalRequest
    {
        public static bool IsXInvoiceViewerXenonActivated()
        {
            return false;
        }

        public static bool HasActivatedPortallogin(int idUser)
        {
            return false;
        }
    }
}

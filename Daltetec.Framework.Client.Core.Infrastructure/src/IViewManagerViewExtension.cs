/*
 * Declares hooks a view extension receives on setup with its region, on saving, on moving between
 * managers and regions, and on teardown.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IViewManagerViewExtension
    {
        void Setup(IView view, IDaltetecRegion region);
        void Saving(CancelableCommandParameter cancelableCommandParameter);
        void MoveView(IViewManager viewManagerFrom, IViewManager viewManagerTo, IDaltetecRegion regionFrom, IDaltetecRegion regionTo);
		void Teardown();
	}
}

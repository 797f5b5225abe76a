/*
 * Declares hooks a region extension receives for view and view model setup, for saving with a
 * cancelable parameter, and for teardown.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IViewManagerRegionExtension
    {
        void Setup(IView view);
        void Teardown(IView view);

        void Setup(IViewModel viewModel);
        void Saving(IViewModel viewModel, CancelableCommandParameter cancelableCommandParameter);
        void Teardown(IViewModel viewModel);
    }
}

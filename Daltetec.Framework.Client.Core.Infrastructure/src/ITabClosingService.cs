/*
 * Declares a service that closes all tabs and returns a boolean result.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
	public interface ITabClosingService
	{
		bool CloseAllTabs();
	}
}

/*
 * A filter given as property name and untyped value.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IFilterCommandParameter
    {
        string FilterPropertyName { get; }
        object FilterValue { get; }
    }
}

/*
 * Lists underline styles, from none through single and double to accounting variants.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum UnderlineType
    {
        None,
        Single,
        Double,
        SingleAccounting,
        DoubleAccounting
    }
}

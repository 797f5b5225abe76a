namespace Daltetec.Pelriro.Shared.Core.Allgemein
{
    /// <summary>
    /// Was der Jahresvortrag überträgt.
    /// </summary>
    public enum YearForwardType
    {
        ForwardStructure,
        ForwardData
    }
}

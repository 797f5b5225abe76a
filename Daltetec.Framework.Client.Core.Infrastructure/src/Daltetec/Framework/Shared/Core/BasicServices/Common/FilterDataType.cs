namespace Daltetec.Framework.Shared.Core.BasicServices.Common
{
    /// <summary>
    /// Datentyp, nach dem der Wert einer Dokumenteigenschaft gefiltert wird.
    /// </summary>
    public enum FilterDataType
    {
        String
    }
}

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum ColumnLengthUnitType
    {
        Auto = 0,
        Pixel = 1,
        Star = 2,
        InitialAuto = 3 // auto calculate at first loaded
    }
}

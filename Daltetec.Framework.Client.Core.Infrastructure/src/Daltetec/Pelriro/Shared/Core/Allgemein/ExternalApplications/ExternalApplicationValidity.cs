namespace Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplications
{
    /// <summary>Für wen ein externes Programm gilt (Texte: ExternalApplicationValidity_{Wert}_Text).</summary>
    public enum ExternalApplicationValidity
    {
        CurrentUser,
        AllUsersButASP,
        AllUsers
    }
}

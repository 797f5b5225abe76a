namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    /// <summary>
    /// Die Richtlinie, nach der IExceptionManager eine Ausnahme behandelt.
    /// </summary>
    public enum ExceptionPolicy
    {
        /// <summary>Protokollieren und weiterreichen.</summary>
        General,

        /// <summary>Technische Fehler (Kommunikation, Hintergrundverarbeitung): protokollieren.</summary>
        Technical,

        /// <summary>Fehler, die dem Benutzer gezeigt werden.</summary>
        UserFacing
    }
}

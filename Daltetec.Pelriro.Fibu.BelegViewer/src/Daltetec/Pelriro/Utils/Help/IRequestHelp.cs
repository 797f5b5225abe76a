namespace Daltetec.Pelriro.Utils.Help
{
    /// <summary>
    /// Hilfedateien des Programms.
    /// </summary>
    public enum HelpFile
    {
        Fibu,
        FibuBelegviewer
    }

    /// <summary>
    /// Ein Fenster, das selbst angibt, welches Hilfethema zu ihm gehört.
    /// </summary>
    public interface IRequestHelp
    {
        HelpFile HelpFile { get; }

        int HelpContextId { get; }
    }
}

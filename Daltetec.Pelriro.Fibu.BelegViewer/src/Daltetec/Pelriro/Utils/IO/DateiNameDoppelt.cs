using System.IO;

namespace Daltetec.Pelriro.Utils.IO
{
    /// <summary>
    /// Art der Nummerierung, mit der ein doppelter Dateiname eindeutig gemacht wird.
    /// </summary>
    public enum KlammerTyp
    {
        /// <summary>name(1).ext, name(2).ext, ...</summary>
        Klammer
    }

    /// <summary>
    /// Liefert zu einem Dateinamen einen Namen, der im Verzeichnis noch frei ist.
    /// </summary>
    public class DateiNameDoppelt
    {
        private const int MaxNummer = 9999;
        private readonly string _Dateiname;
        private readonly string _Verzeichnis;
        private readonly KlammerTyp _KlammerTyp;

        public DateiNameDoppelt(string dateiname, string verzeichnis, KlammerTyp klammerTyp)
        {
            _Dateiname = dateiname;
            _Verzeichnis = verzeichnis;
            _KlammerTyp = klammerTyp;
        }

        /// <summary>
        /// Der Dateiname selbst, wenn er frei ist, sonst der erste freie mit angehängter Nummer
        /// (a.pdf, a(1).pdf, a(2).pdf, ...); "" wenn keiner frei ist.
        /// </summary>
        public string DateinameNeu()
        {
            if (!File.Exists(Path.Combine(_Verzeichnis, _Dateiname))) return _Dateiname;

            string name = Path.GetFileNameWithoutExtension(_Dateiname);
            string extension = Path.GetExtension(_Dateiname);
            for (int nummer = 1; nummer <= MaxNummer; nummer++)
            {
                string kandidat = name + "(" + nummer + ")" + extension;
                if (!File.Exists(Path.Combine(_Verzeichnis, kandidat))) return kandidat;
            }
            return string.Empty;
        }
    }
}

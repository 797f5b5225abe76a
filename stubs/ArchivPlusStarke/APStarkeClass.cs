// Stand-in for the ArchivPlusStarke COM archive client (APStarkeClass). The archive is not installed
// here: Init and Login always fail and say why.
namespace ArchivPlusStarke
{
    public class APStarkeClass
    {
        public bool Init(out string error)
        {
            error = "ArchivPlusStarke ist nicht installiert.";
            return false;
        }

        public bool Login(string iniPfad, int modus, string benutzer, string passwort, bool dialog, ref string error)
        {
            error = "Die Anmeldung am Archiv ist nicht möglich.";
            return false;
        }

        public void Logout()
        {
        }
    }
}

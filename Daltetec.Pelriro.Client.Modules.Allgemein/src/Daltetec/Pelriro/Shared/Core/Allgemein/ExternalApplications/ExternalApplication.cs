/*
 * Wraps an ExternalApplicationPoco so that every read and write goes straight to the poco, which
 * ExternalApplicationsCmcBase later sends to the server as it is. The user number given at
 * construction is used only when Validity is set, where it decides the owner written into PsId.
 */
namespace Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplications
{
    /// <summary>
    /// Ein externes Programm über seiner Poco. Ein nur für den Benutzer gültiges Programm gehört dem
    /// Benutzer, mit dem es erzeugt wurde.
    /// </summary>
    public class ExternalApplication : IExternalApplication
    {
        private readonly int _User;

        public ExternalApplication(ExternalApplicationPoco poco, int user)
        {
            Poco = poco;
            _User = user;
        }

        public ExternalApplicationPoco Poco { get; private set; }

        public string Title
        {
            get { return Poco.Title; }
            set { Poco.Title = value; }
        }

        public string Arguments
        {
            get { return Poco.Arguments; }
            set { Poco.Arguments = value; }
        }

        public string Executable
        {
            get { return Poco.Executable; }
            set { Poco.Executable = value; }
        }

        public ExternalApplicationValidity Validity
        {
            get { return Poco.Validity; }
            set
            {
                Poco.Validity = value;
                // CurrentUser stores the creating user's number in PsId, and any other validity
                // stores 0. Example: created with user 42, setting CurrentUser writes 42, and
                // setting it back writes 0.
                Poco.PsId = value == ExternalApplicationValidity.CurrentUser ? _User : 0;
            }
        }

        public bool IsOriginal
        {
            // Any non-zero Original counts as original, not only 1.
            get { return Poco.Original != 0; }
        }

        public int ProgKey
        {
            get { return Poco.ProgKey; }
        }

        public int Gruppe
        {
            get { return Poco.Gruppe; }
        }
    }
}

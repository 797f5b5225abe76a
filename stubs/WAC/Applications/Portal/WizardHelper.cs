// Stand-in for the WAC portal's checkpoint service (WAC.Applications.Portal.CpmWizardServiceAgreements:
// WizardHelper, CheckpointCOM, CheckpointTypesCOM). There is no portal here: each checkpoint set is
// appended as one line to Checkpoints.log in %LOCALAPPDATA%/WAC (~/.local/share/WAC under Mono),
// so the caller's "task done" marks can be seen.
using System;
using System.Globalization;
using System.IO;

namespace WAC.Applications.Portal.CpmWizardServiceAgreements
{
    public enum CheckpointTypesCOM
    {
        ZusammenfassendeMeldung
    }

    public class CheckpointCOM
    {
        public CheckpointTypesCOM Type { get; set; }
        public bool Erledigt { get; set; }
        public DateTime Stichtag { get; set; }
        public int MitarbeiterId { get; set; }
    }

    public class WizardHelper
    {
        /// <summary>Records the checkpoints of the client; false with the reason in error when one can't be recorded.</summary>
        public bool SetCheckpoints(ref CheckpointCOM[] checkpoints, int personId, int manNr, ref string error)
        {
            if (checkpoints == null || checkpoints.Length == 0)
            {
                error = "Keine Checkpoints übergeben.";
                return false;
            }
            try
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WAC");
                Directory.CreateDirectory(folder);
                using (StreamWriter log = File.AppendText(Path.Combine(folder, "Checkpoints.log")))
                {
                    foreach (CheckpointCOM checkpoint in checkpoints)
                    {
                        log.WriteLine(string.Join(";", DateTime.Now.ToString("s", CultureInfo.InvariantCulture), personId, manNr,
                                                  checkpoint.Type, checkpoint.Erledigt, checkpoint.Stichtag.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                                                  checkpoint.MitarbeiterId));
                    }
                }
                error = string.Empty;
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                error = ex.Message;
                return false;
            }
        }
    }
}

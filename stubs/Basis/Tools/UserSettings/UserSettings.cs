// Stand-in for Basis.Tools.UserSettings.UserSettings: program-wide settings read from the
// database's settings table tUserSettings (dcSubKey = setting name, dmValue = value).
using System.Data;
using Basis.DataLayer;

namespace Basis.Tools.UserSettings
{
    public class UserSettings
    {
        private readonly DataContext _DataContext;

        public UserSettings(DataContext dataContext)
        {
            _DataContext = dataContext;
        }

        /// <summary>The stored value of the setting, or null when none is stored.</summary>
        public string GetValue(string name)
        {
            return _DataContext.ExecuteScalar<string>("SELECT dmValue FROM tUserSettings WHERE dcSubKey = @name", CommandType.Text,
                                                     _DataContext.CreateParameter("@name", name));
        }

        /// <summary>Whether this installation runs Tsenit together with CSPlus (setting "TsenitMitCsplus" = 1/true).</summary>
        public bool TsenitMitCsplus()
        {
            string value = GetValue("TsenitMitCsplus");
            return value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}

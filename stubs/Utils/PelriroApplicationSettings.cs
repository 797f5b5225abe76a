// Stand-in for Daltetec.Pelriro.Utils.PelriroApplicationSettings and SetupType: the kind of
// installation (setup type), read from appSettings "SetupType" of the program's .config
// (one of the SetupType names; Kanzlei when missing).
using System;
using System.Configuration;

namespace Daltetec.Pelriro.Utils
{
    public enum SetupType
    {
        Administrator,
        Planer,
        CSPlus,
        Kanzlei,
        NurAPs
    }

    public static class PelriroApplicationSettings
    {
        public static SetupType GetSetupType()
        {
            string value = ConfigurationManager.AppSettings["SetupType"];
            SetupType setupType;
            if (string.IsNullOrEmpty(value))
            {
                return SetupType.Kanzlei;
            }
            if (!Enum.TryParse(value, true, out setupType) || !Enum.IsDefined(typeof(SetupType), setupType))
            {
                throw new ConfigurationErrorsException("appSettings SetupType '" + value + "' is none of " + string.Join(", ", Enum.GetNames(typeof(SetupType))) + ".");
            }
            return setupType;
        }
    }
}

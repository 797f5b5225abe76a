// Stand-in for WAC.Applications.Global.Base.UserDataStore, the signed-in user's data that the host
// keeps: here the user of the operating system, with no stored password.
using System;

namespace WAC.Applications.Global.Base
{
    public static class UserDataStore
    {
        public static string CurrentUserName
        {
            get { return Environment.UserName; }
        }

        public static string CurrentUserPassword
        {
            get { return string.Empty; }
        }
    }
}

// Stand-in for the host's sign-in service behind IPrincipalCmc: the signed-in user is the person
// whose id the appSetting "PsId" of the program's .config names (1 when missing), under the name of
// the operating-system user.
using System;
using System.Configuration;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Licensing
{
    public class PrincipalCmc : IPrincipalCmc
    {
        public PrincipalCmc()
        {
            int psId;
            CurrentPrincipal = new SignedInPrincipal(int.TryParse(ConfigurationManager.AppSettings["PsId"], out psId) ? psId : 1, Environment.UserName);
        }

        public IAccessControlPrincipal CurrentPrincipal { get; private set; }

        private class SignedInPrincipal : IAccessControlPrincipal, IPrimaryKeyInfo<int>
        {
            private readonly int _PsId;

            public SignedInPrincipal(int psId, string name)
            {
                _PsId = psId;
                UserName = name;
            }

            public string UserName { get; private set; }

            public int this[int index]
            {
                get { return _PsId; }
            }
        }
    }
}

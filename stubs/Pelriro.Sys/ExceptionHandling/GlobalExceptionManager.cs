// Stand-in for Daltetec.Pelriro.Sys: the host's global exception manager, here only its list of open files
// (Akten), which error reports name.
using System;
using System.Collections.Generic;
using Daltetec.Pelriro.Sys.ExceptionHandling.Common;

namespace Daltetec.Pelriro.Sys.ExceptionHandling
{
    public class GlobalExceptionManager
    {
        private static readonly GlobalExceptionManager _Instance = new GlobalExceptionManager();
        private readonly Dictionary<int, Tuple<AktenTyp, string>> _Akten = new Dictionary<int, Tuple<AktenTyp, string>>();

        public static GlobalExceptionManager Instance
        {
            get { return _Instance; }
        }

        /// <summary>Die offenen Akten: Schlüssel, Art und Name.</summary>
        public IDictionary<int, Tuple<AktenTyp, string>> OffeneAkten
        {
            get { lock (_Akten) { return new Dictionary<int, Tuple<AktenTyp, string>>(_Akten); } }
        }

        public void AddAkte(int key, AktenTyp aktenTyp, string name)
        {
            lock (_Akten)
            {
                _Akten[key] = Tuple.Create(aktenTyp, name);
            }
        }

        public void RemoveAkte(int key)
        {
            lock (_Akten)
            {
                _Akten.Remove(key);
            }
        }
    }
}

// Stand-in for the WPF shell's exception manager: every exception is recorded; a user-facing one is shown as a
// message box. Nothing is recommended for rethrow except user-facing exceptions of a Process call with rethrow.
using System;
using System.Collections.Generic;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Framework.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Core.Infrastructure
{
    public class ExceptionManager : IExceptionManager
    {
        private readonly IViewManager _ViewManager;

        public ExceptionManager(IViewManager viewManager)
        {
            _ViewManager = viewManager;
            Exceptions = new List<Tuple<Exception, ExceptionPolicy>>();
        }

        public List<Tuple<Exception, ExceptionPolicy>> Exceptions { get; private set; }

        public Tuple<bool, Exception> RethrowRecommended(Exception exception, ExceptionPolicy policy)
        {
            lock (Exceptions)
            {
                Exceptions.Add(Tuple.Create(exception, policy));
            }

            if (policy == ExceptionPolicy.UserFacing)
            {
                _ViewManager.ShowMessageBox(exception.Message, "Hinweis", DialogButtonsKind.OK, DialogImageKind.Warning);
            }

            return Tuple.Create(false, (Exception)null);
        }

        public bool Process(Func<bool> func, bool rethrow)
        {
            try
            {
                return func();
            }
            catch (Exception e)
            {
                RethrowRecommended(e, ExceptionPolicy.UserFacing);
                if (rethrow)
                {
                    throw;
                }

                return false;
            }
        }
    }
}

/*
 * Carries a required filter expression and an optional sort expression, together with ProgressBase
 * progress and completion. Close raises completion, which only takes effect the first time. The
 * file also defines the event arguments used for progress reports.
 */
using System;
using System.Linq.Expressions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class FilterCommandParameter : ProgressBase
    {
		#region Constructors

		public FilterCommandParameter(LambdaExpression filterExpression, LambdaExpression sortExpression, object userState)
            : base(userState)
        {
            // Only the filter is checked; SortExpression may be null.
            if (filterExpression == null)
            {
                throw new ArgumentNullException("filterExpression");
            }
            FilterExpression = filterExpression;
            SortExpression = sortExpression;
        }

		#endregion

		#region Properties

		public LambdaExpression FilterExpression { get; private set; }

        public LambdaExpression SortExpression { get; private set; }
		#endregion

		#region Methods

		public void Close()
		{
			// Any Completed handler must unsubscribe itself, or RaiseCompleted throws.
			RaiseCompleted();
		}

		#endregion
    }

    public class ProgressChangedEventArgs : EventArgs
    {
        public ProgressChangedEventArgs(object userState, double percent, double uiThroughput)
        {
            UserState = userState;
            Percent = percent;
            UIThroughput = uiThroughput;
        }

        public object UserState { get; private set; }
        public double Percent { get; private set; }
        public double UIThroughput { get; set; }
    }
}

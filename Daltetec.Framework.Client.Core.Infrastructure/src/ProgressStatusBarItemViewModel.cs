/*
 * A progress bar in the status bar.
 */
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class ProgressStatusBarItemViewModel : StatusBarItemViewModelBase
    {
        private bool _IsIndeterminate;
        private double _Value;
        private double _Minimum;
        /// <summary>
        /// Maximum starts at 100 and Minimum at 0, so a bar whose bounds are never set runs from 0
        /// to 100.
        /// </summary>
        private double _Maximum = 100.0;

        public ProgressStatusBarItemViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        /// <summary>
        /// The flag is only stored and announced; Value, Minimum and Maximum keep their numbers
        /// while it is true.
        /// </summary>
        public bool IsIndeterminate
        {
            get { return _IsIndeterminate; }
            set
            {
                if (_IsIndeterminate != value)
                {
                    _IsIndeterminate = value;
                    RaisePropertyChanged(() => IsIndeterminate);
                }
            }
        }

        public double Value
        {
            get { return _Value; }
            set
            {
                // The setters compare doubles with !=, so setting the same number raises no
                // PropertyChanged, while NaN never equals itself and raises PropertyChanged on
                // every assignment. None of the setters relates Value to Minimum or Maximum; each
                // number is stored as given.
                if (_Value != value)
                {
                    _Value = value;
                    RaisePropertyChanged(() => Value);
                }
            }
        }

        public double Minimum
        {
            get { return _Minimum; }
            set
            {
                if (_Minimum != value)
                {
                    _Minimum = value;
                    RaisePropertyChanged(() => Minimum);
                }
            }
        }

        public double Maximum
        {
            get { return _Maximum; }
            set
            {
                if (_Maximum != value)
                {
                    _Maximum = value;
                    RaisePropertyChanged(() => Maximum);
                }
            }
        }
    }
}

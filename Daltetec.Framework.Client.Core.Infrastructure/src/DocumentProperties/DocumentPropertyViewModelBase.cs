/*
 * One document property (a setting shown on a document's properties page): its current value,
 * its default, the stored value in its DokumentEigenschaftPoco, and the check of the value
 * entered.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BasicServices;

namespace Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties
{
    /// <summary>
    /// Subclasses supply the conversion between CurrentValue and stored text and the value check.
    /// The base derives IsDirty, HasErrors and GetErrors from these, and moves values between
    /// CurrentValue and Poco.
    /// </summary>
    public abstract class DocumentPropertyViewModelBase<T> : ViewModelBase, IDocumentPropertyViewModel, INotifyDataErrorInfo
    {
        private T _CurrentValue;
        private string _Title;
        /// <summary>
        /// New properties start editable, enabled and visible.
        /// </summary>
        private bool _IsEditable = true;
        private bool _IsEnabled = true;
        private bool _IsVisible = true;

        protected DocumentPropertyViewModelBase(IServiceLocator serviceLocator, ISupportDocumentProperties owner)
            : base(serviceLocator)
        {
            Owner = owner;
        }

        public ISupportDocumentProperties Owner { get; private set; }

        /// <summary>
        /// Stays null until a stored value exists. UpdatePoco creates it on first use, and until
        /// then UpdateValue falls back to DefaultValue.
        /// </summary>
        public DokumentEigenschaftPoco Poco { get; set; }

        /// <summary>
        /// Becomes the Schluessel of a Poco created by UpdatePoco, so set it before the first
        /// UpdatePoco.
        /// </summary>
        public string PropertyKey { get; set; }

        public string PropertyGroup { get; set; }

        public string Title
        {
            get { return _Title; }
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    RaisePropertyChanged(() => Title);
                }
            }
        }

        public bool IsEditable
        {
            get { return _IsEditable; }
            set
            {
                if (_IsEditable != value)
                {
                    _IsEditable = value;
                    RaisePropertyChanged(() => IsEditable);
                }
            }
        }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                    RaisePropertyChanged(() => IsEnabled);
                }
            }
        }

        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                if (_IsVisible != value)
                {
                    _IsVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }
        }

        public bool IsRequired { get; set; }

        public bool SaveOnClose { get; set; }

        public bool IsExtendedProperty { get; set; }

        public int Order { get; set; }

        public T DefaultValue { get; set; }

        public T CurrentValue
        {
            get { return _CurrentValue; }
            // Raises events on every assignment, even of the same value. IsDirty and HasErrors are
            // computed from this value and have no fields of their own. ErrorsChanged makes
            // bindings call GetErrors again.
            set
            {
                _CurrentValue = value;
                RaisePropertyChanged(() => CurrentValue);
                RaisePropertyChanged(() => IsDirty);
                RaisePropertyChanged(() => HasErrors);
                ErrorsChanged.SafeInvoke(this, new DataErrorsChangedEventArgs("CurrentValue"));
            }
        }

        /// <summary>
        /// Ob der angezeigte Wert vom gespeicherten abweicht.
        /// </summary>
        public bool IsDirty
        {
            // Compares texts, not values. A property without Poco is never dirty. For example,
            // Poco.Wert "A" with GetValue() "A" gives false.
            get { return Poco != null && Poco.Wert != GetValue(); }
        }

        public bool HasErrors
        {
            // Runs the check on every read, so ValidateEditValue should stay cheap.
            get { return ValidateEditValue() != null; }
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName)
        {
            object error = ValidateEditValue();
            // Only CurrentValue has errors. A null name also gets the one error; any other name,
            // including an empty one, gets an empty sequence.
            return error == null || (propertyName != null && propertyName != "CurrentValue") ? Enumerable.Empty<object>() : new[] { error };
        }

        /// <summary>
        /// Prüft CurrentValue; liefert ein Fehler-ViewModel (ValidationHelper) oder null.
        /// </summary>
        protected abstract object ValidateEditValue();

        /// <summary>
        /// Der Wert als gespeicherter Text.
        /// </summary>
        protected abstract string GetValue();

        /// <summary>
        /// Setzt CurrentValue aus dem gespeicherten Text.
        /// </summary>
        protected abstract void SetValue(string value);

        public virtual void Setup()
        {
            UpdateValue();
        }

        public virtual void TearDown()
        {
        }

        public void UpdatePoco()
        {
            if (Poco == null)
            {
                // Creates the stored entry on first save, with PropertyKey as its key.
                Poco = new DokumentEigenschaftPoco { Schluessel = PropertyKey };
            }

            // Overwrites Wert with the current text. IsDirty then reads false until CurrentValue
            // changes.
            Poco.Wert = GetValue();
        }

        public void UpdateValue()
        {
            if (Poco != null)
            {
                // Loading goes through SetValue, which assigns CurrentValue and so raises the
                // change and error events.
                SetValue(Poco.Wert);
            }
            else
            {
                ResetValue();
            }
        }

        public void ResetValue()
        {
            // Poco stays unchanged, so IsDirty turns true when the default's text differs from
            // Poco.Wert.
            CurrentValue = DefaultValue;
        }

        public string GetFilterValue()
        {
            // The filter value is the same text that is stored in Poco.Wert.
            return GetValue();
        }
    }
}

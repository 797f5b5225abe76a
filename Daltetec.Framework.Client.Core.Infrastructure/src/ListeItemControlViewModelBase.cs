/*
 * One row of an editable list (ListeControlViewModelBase): holds its POCO, reports IsDirty, and
 * validates its properties by rules. ValidateAsync runs the rules of one property on the
 * validation queue, off the calling thread; the errors found are kept per property and reported
 * through INotifyDataErrorInfo.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core;
using Daltetec.Framework.Shared.Core.BasicServices.Common;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class ListeItemControlViewModelBase<TPoco> : ControlViewModelBase, INotifyDataErrorInfo
    {
        private readonly ConcurrentDictionary<string, List<Func<object, object>>> _ValidationRules = new ConcurrentDictionary<string, List<Func<object, object>>>();
        private readonly ConcurrentDictionary<string, List<object>> _Errors = new ConcurrentDictionary<string, List<object>>();
        private readonly TaskQueue _ValidationQueue = new TaskQueue();
        private TPoco _Poco;
        private bool _IsDirty;
        private bool _IsReadOnly;
        private bool _IsExpanded;

        protected ListeItemControlViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        public TPoco Poco
        {
            get { return _Poco; }
            protected set
            {
                _Poco = value;
                RaisePropertyChanged(() => Poco);
            }
        }

        public bool IsDirty
        {
            get { return _IsDirty; }
            set
            {
                if (_IsDirty != value)
                {
                    _IsDirty = value;
                    RaisePropertyChanged(() => IsDirty);
                }
            }
        }

        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
            set
            {
                if (_IsReadOnly != value)
                {
                    _IsReadOnly = value;
                    RaisePropertyChanged(() => IsReadOnly);
                }
            }
        }

        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (_IsExpanded != value)
                {
                    _IsExpanded = value;
                    RaisePropertyChanged(() => IsExpanded);
                }
            }
        }

        /// <summary>
        /// Übernimmt die POCO und setzt IsDirty zurück; die Ableitung füllt danach ihre Eigenschaften aus ihr.
        /// </summary>
        public virtual void Initialize(TPoco poco)
        {
            Poco = poco;
            IsDirty = false;
        }

        /// <summary>
        /// Initialisiert das ViewModel ohne POCO (die Ableitungen rufen Initialize(null)).
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Schreibt die Eigenschaften des ViewModels in die Poco zurück.
        /// </summary>
        public virtual void UpdatePoco()
        {
        }

        #region Validierung

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors
        {
            get { return _Errors.Values.Any(errors => errors.Count > 0); }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            List<object> errors;
            if (propertyName != null && _Errors.TryGetValue(propertyName, out errors))
            {
                return errors.ToList();
            }

            return Enumerable.Empty<object>();
        }

        /// <summary>
        /// Fügt der Eigenschaft eine Regel hinzu; sie liefert zum Wert einen Fehler oder null.
        /// </summary>
        protected void AddValidationRule<T>(Expression<Func<T>> property, Func<T, object> rule)
        {
            _ValidationRules.GetOrAdd(property.ExtractPropertyName(), _ => new List<Func<object, object>>()).Add(value => rule((T)value));
        }

        protected Task ValidateAsync<T>(object value, Expression<Func<T>> property)
        {
            return ValidateAsync(value, property.ExtractPropertyName());
        }

        /// <summary>
        /// Prüft value mit den Regeln der Eigenschaft; eine noch wartende Prüfung wird verworfen.
        /// </summary>
        protected Task ValidateAsync(object value, string propertyName)
        {
            return _ValidationQueue.OptionalCancelAppendAsync(token => Validate(token, propertyName, value));
        }

        /// <summary>
        /// Regel: ein leerer Text ist ein Fehler (Pflichteingabe).
        /// </summary>
        protected object IsNotEmptyValidate(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return ValidationHelper.CreateErrorViewModel(LocalizedResourceProvider, "PflichtEingabe_Text", "Daltetec.Framework.Client.Core.Infrastructure.ManualDefinedResources", ErrorInfoSeverity.Exclamation);
            }

            return null;
        }

        private void Validate(CancellationToken token, string propertyName, object value)
        {
            List<Func<object, object>> rules;
            if (!_ValidationRules.TryGetValue(propertyName, out rules))
            {
                return;
            }

            List<object> errors = rules.Select(rule => rule(value)).Where(error => error != null).ToList();
            if (token.IsCancellationRequested)
            {
                return;
            }

            _Errors[propertyName] = errors;
            ErrorsChanged.SafeInvoke(this, new DataErrorsChangedEventArgs(propertyName));
            RaisePropertyChanged(() => HasErrors);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _ValidationQueue.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}

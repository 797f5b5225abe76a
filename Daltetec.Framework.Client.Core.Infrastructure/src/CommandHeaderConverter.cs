/*
 * Converts a localized routed command into its caption, appending an ellipsis for commands with a
 * dialog characteristic. Any other value yields UnsetValue so the binding falls back. Conversion
 * is one-way: both ConvertBack methods throw NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class CommandHeaderConverter : IValueConverter
    {
        // in XAML über das Ressourcenlexikon referenzierbare Instanz des Konverters
        public static CommandHeaderConverter Instance
        {
            get; set;
        }

        /// <summary>
        /// Creates the shared instance once per application domain; the public setter allows it to
        /// be replaced.
        /// </summary>
        static CommandHeaderConverter()
        {
            Instance = new CommandHeaderConverter();
        }

        #region IValueConverter

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var command = value as ILocalizedRoutedCommand;
            if (command != null)
            {
                // Example: Text "Open" with dialog characteristic gives "Open ..."; without it,
                // "Open".
                return command.HasDialogCharacteristic ? "{0} ...".FormatWith(command.Text) : command.Text;
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}

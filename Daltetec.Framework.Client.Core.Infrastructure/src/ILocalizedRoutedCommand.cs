/*
 * Command with localized presentation. It adds icon, name, text, tooltip, gesture text, group key,
 * order and visibility to ICommand and IDialogButton. The CanExecute and Execute overloads taking
 * an IInputElement mirror RoutedCommand's target-taking signatures.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ILocalizedRoutedCommand : IDialogButton, ICommand, INotifyPropertyChanged
    {
        object Icon { get; }
        int OrderId { get; }
        bool Show { get; }
        string Name { get; }
        string Text { get; }
        string InputGestureText { get; }
        string CommandGroupKey { get; }

        bool HasDialogCharacteristic { get; }

        string ToolTipTitle { get; }
        string ToolTipDescription { get; }

        bool CanExecute(object parameter, IInputElement target);

        void Execute(object parameter, IInputElement target);
    }
}

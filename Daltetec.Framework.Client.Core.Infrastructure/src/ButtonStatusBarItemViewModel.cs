/*
 * A status bar button view model that holds an ICommand and, when the assigned command also
 * supplies localized resources, copies that command's title and icon resource keys into its own
 * localized container so the button shows the command's text and icon.
 */
using Microsoft.Practices.ServiceLocation;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
   public class ButtonStatusBarItemViewModel : TitledStatusBarItemViewModel
   {
      private ICommand _Command;

      public ICommand Command
      {
         get
         {
            return _Command;
         }

         set
         {
            if (_Command != value)
            {
               _Command = value;
               RaisePropertyChanged(() => Command);

               var routedCommand = _Command as ILocalizedRoutedCommand;
               var propertyContainerProvider = _Command as ILocalizedPropertyContainerProvider;
               // Both interfaces are required; if either is missing, the title and icon keys set
               // earlier stay as they were.
               if (routedCommand != null && propertyContainerProvider != null)
               {
                  // Each lookup yields three key parts, which are passed through unchanged, first
                  // for Title and then for Icon.
                  var titleResourceKeys = propertyContainerProvider.LocalizedPropertyContainer.GetResourceKeys<string>(() => Title);
                  LocalizedPropertyContainer.SetResourceKeys<string>(() => Title, titleResourceKeys.Item1, titleResourceKeys.Item2, titleResourceKeys.Item3);

                  var iconResourceKeys = propertyContainerProvider.LocalizedPropertyContainer.GetResourceKeys<object>(() => Icon);
                  LocalizedPropertyContainer.SetResourceKeys<object>(() => Icon, iconResourceKeys.Item1, iconResourceKeys.Item2, iconResourceKeys.Item3);
               }
            }
         }
      }


      public ButtonStatusBarItemViewModel(IServiceLocator serviceLocator) : base(serviceLocator)
      {
      }
   }
}

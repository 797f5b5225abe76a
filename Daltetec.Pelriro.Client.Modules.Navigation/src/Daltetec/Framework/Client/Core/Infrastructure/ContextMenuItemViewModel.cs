/*
 * Builds context-menu entries through a factory that binds title, shortcut and icon to resource
 * keys, so their values come from the LocalizedPropertyContainer of the base class rather than
 * being assigned directly. The private constructor forces every entry through CreateInstance.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// Ein Eintrag eines Kontextmenüs mit lokalisiertem Titel, Tastenkürzel und Symbol. Ein Eintrag ohne Befehl und
    /// Titel ist ein Trenner.
    /// </summary>
    public class ContextMenuItemViewModel : LocalizedViewModel
    {
        private ContextMenuItemViewModel(ILocalizedResourceProvider localizedResourceProvider)
            : base(localizedResourceProvider)
        {
        }

        public ICommand Command { get; private set; }

        public string Shortcut { get; set; }

        public IList<ContextMenuItemViewModel> Children { get; private set; }

        public bool IsSeparator
        {
            // A separator comes from passing a null command and a null title key: with no key
            // bound, Title keeps its null default.
            get { return Command == null && Title == null; }
        }

        public static ContextMenuItemViewModel CreateInstance(IServiceLocator serviceLocator, ICommand command, string titleResourceKey, string shortcutResourceKey,
                                                              string resourceBaseName, string iconResourceKey, string iconResourceBaseName, params ContextMenuItemViewModel[] children)
        {
            var item = new ContextMenuItemViewModel(serviceLocator.GetInstance<ILocalizedResourceProvider>());
            item.Command = command;
            // A null passed explicitly for the params argument becomes an empty array, so Children
            // is never null.
            item.Children = children ?? new ContextMenuItemViewModel[0];
            // Each null key leaves its property unbound; the icon takes its own resource base
            // name, so icons can come from a different resource set than title and shortcut.
            if (titleResourceKey != null)
            {
                item.LocalizedPropertyContainer.SetResourceKeys(() => item.Title, titleResourceKey, resourceBaseName);
            }

            if (shortcutResourceKey != null)
            {
                item.LocalizedPropertyContainer.SetResourceKeys(() => item.Shortcut, shortcutResourceKey, resourceBaseName);
            }

            if (iconResourceKey != null)
            {
                item.LocalizedPropertyContainer.SetResourceKeys(() => item.Icon, iconResourceKey, iconResourceBaseName);
            }

            return item;
        }
    }
}

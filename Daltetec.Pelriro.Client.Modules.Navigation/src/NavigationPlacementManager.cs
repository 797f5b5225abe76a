/*
 * Places entries in the navigation tree under a target register by cutting, copying or linking
 * existing entries, or by creating entries for external documents. The public methods check their
 * arguments, find the target and source view models in the navigation cache by document equality,
 * and hand them to private helpers. A cut sets the new order and persists the move. A copy clones
 * the document data, goes on only when InformModule returns true, then builds and persists a view
 * model and recurses into folders. External documents become creation parameters from the legacy
 * business initializer, which is fetched only after its module is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
	public partial class NavigationPlacementManager : INavigationItemPlacementManager
	{
		/// <summary>
		/// These collaborators are resolved once in the constructor from the given service locator
		/// and reused by every method.
		/// </summary>
		private IServiceLocator _ServiceLocator;

		private IAccessControlCmc _AccessControlCmc;

		private INavigationCmc _NavigationCmc;

		private ILocalizedResourceProvider _LocalizedResourceProvider;

		public NavigationPlacementManager(IServiceLocator serviceLocator)
			: base()
		{
			_ServiceLocator = serviceLocator;
			_AccessControlCmc = _ServiceLocator.GetInstance<IAccessControlCmc>();
			_NavigationCmc = _ServiceLocator.GetInstance<INavigationCmc>();
			_LocalizedResourceProvider = _ServiceLocator.GetInstance<ILocalizedResourceProvider>();
		}

		/// <summary>
		/// Returns false when write permission for Aktenstruktur_aendern in the current company is
		/// denied, or when the ancestor three levels above Parent is null. Otherwise it returns
		/// true.
		/// </summary>
		public bool CanPlaceDocumentExternal(IDocument Parent)
		{
			if (!_AccessControlCmc.IsAccessAllowed((IAccessControlPrincipal)null, AccessControlPermissions.Write, _NavigationCmc.CurrentCompany, FunctionPermissionResourceIds.Aktenstruktur_aendern, (IExceptionManager)null) || Parent.Parent.Parent == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Position must be zero or greater and becomes the placed entry's OrderId.
		/// ClipboardAction.None is rejected.
		/// </summary>
		public void PlaceDocument(IDocument newParent, IDocument originalDocument, ClipboardAction operation, int position, bool pasteLink)
		{
			if (newParent == null)
			{
				throw new ArgumentNullException("newParent");
			}
			if (originalDocument == null)
			{
				throw new ArgumentNullException("originalDocument");
			}
			if (operation == ClipboardAction.None)
			{
				throw new ArgumentException("operation");
			}
			if (position < 0)
			{
				throw new ArgumentException("position");
			}
			INavigationCmc instance = _ServiceLocator.GetInstance<INavigationCmc>();
			// Both lookups compare each cached document with Equals. The as casts yield null when
			// the match is not of the expected view model type.
			RegisterViewModel parentViewModel = instance.FindViewModel((IDocument d) => d.Equals(newParent)) as RegisterViewModel;
			NavigationItemViewModelBase navigationItemToPlaceViewModel = instance.FindViewModel((IDocument d) => d.Equals(originalDocument)) as NavigationItemViewModelBase;
			// Only Cut and Copy are handled, so any other non-None action returns without doing
			// anything.
			switch (operation)
			{
			case ClipboardAction.Cut:
				CutFolderStructureEntry(parentViewModel, navigationItemToPlaceViewModel, position);
				break;
			case ClipboardAction.Copy:
				CopyFolderStructureEntry(parentViewModel, navigationItemToPlaceViewModel, position, pasteLink);
				break;
			}
		}

		public void PlaceDocumentExternal(IDocument newParent, IEnumerable<string> externalDocumentNames, int position, bool pasteLink)
		{
			if (newParent == null)
			{
				throw new ArgumentNullException("newParent");
			}
			if (externalDocumentNames == null)
			{
				throw new ArgumentNullException("externalDocumentNames");
			}
			if (position < 0)
			{
				throw new ArgumentException("position");
			}
			INavigationCmc instance = _ServiceLocator.GetInstance<INavigationCmc>();
			RegisterViewModel newParentViewModel = instance.FindViewModel((IDocument d) => d.Equals(newParent)) as RegisterViewModel;
			InsertExternalDocument(newParentViewModel, position, externalDocumentNames, pasteLink);
		}

		private void InsertExternalDocument(RegisterViewModel newParentViewModel, int position, IEnumerable<string> externalDocumentNames, bool pasteLink)
		{
			// The legacy module is loaded before the initializer registered under the same name is
			// requested.
			_ServiceLocator.GetInstance<IModuleManager>().LoadModule("Daltetec.Pelriro.Shared.Core.ServiceInterface.LegacyVB");
			ILegacyBusinessApplicationInitializer legacyBusinessApplicationInitializer = (ILegacyBusinessApplicationInitializer)(object)_ServiceLocator.GetInstance<IBusinessApplicationInitializer>("Daltetec.Pelriro.Shared.Core.ServiceInterface.LegacyVB");
			// The initializer receives the negation of pasteLink. The result is materialized into
			// a list so that OrderId can be assigned by index.
			List<CreateDocumentParameters> list = legacyBusinessApplicationInitializer.GetDocumentParametersForCorrespondance(externalDocumentNames, ((NavigationItemViewModelBase)newParentViewModel).DocumentPoco, !pasteLink).ToList();
			for (int i = 0; i < list.Count; i++)
			{
				// Order ids run on from position, so position 2 with three names gives 2, 3 and 4.
				list[i].OrderId = position + i;
				_NavigationCmc.CreateNewFolderStructureEntry(((NavigationItemViewModelBase)newParentViewModel).DocumentPoco, list[i]);
			}
		}

		private void CutFolderStructureEntry(RegisterViewModel newParentViewModel, NavigationItemViewModelBase navigationItemToPlaceViewModel, int position)
		{
			// The source's current parent register is captured so that the cut can be persisted
			// with both the old and the new container.
			RegisterViewModel parentWorkcontainer = navigationItemToPlaceViewModel.Parent as RegisterViewModel;
			navigationItemToPlaceViewModel.DocumentPoco.OrderId = position;
			_ServiceLocator.GetInstance<INavigationCmc>().PersistDocument((RegisterViewModelBase)newParentViewModel, (RegisterViewModelBase)parentWorkcontainer, navigationItemToPlaceViewModel, PersistAction.Cut);
		}

		private void CopyFolderStructureEntry(RegisterViewModel newParentViewModel, NavigationItemViewModelBase navigationItemToPlaceViewModel, int position, bool pasteLink)
		{
			// The clone gets a localized copy or link name and points at the new parent. Its
			// OrderId is then overridden with position.
			DocumentPoco profilePoco = CloneDocumentPoco(navigationItemToPlaceViewModel.DocumentPoco, ((NavigationItemViewModelBase)newParentViewModel).DocumentPoco, pasteLink);
			profilePoco.OrderId = position;
			if (pasteLink)
			{
				// A linked copy is marked as LinkedEntry. It takes the source's IdFolderStructure
				// as LinkSourceId only for document view models outside the two legacy modules;
				// otherwise it keeps the LinkSourceId cloned from the original.
				profilePoco.FolderStructureType = FolderStructureType.LinkedEntry;
				DocumentViewModelBase documentViewModelBase = navigationItemToPlaceViewModel as DocumentViewModelBase;
				if (!(documentViewModelBase == null) && !documentViewModelBase.ModuleName.EqualsAny("Daltetec.Pelriro.Shared.Core.ServiceInterface.LegacyVB", "Daltetec.Pelriro.Shared.Core.ServiceInterface.LegacyTampa"))
				{
					profilePoco.LinkSourceId = navigationItemToPlaceViewModel.DocumentPoco.IdFolderStructure;
				}
			}
			if (InformModule(navigationItemToPlaceViewModel.DocumentPoco, profilePoco))
			{
				NavigationItemViewModelBase navigationItemViewModelBase = CreateViewModel(newParentViewModel, profilePoco, position);
				_ServiceLocator.GetInstance<INavigationCmc>().PersistDocument((RegisterViewModelBase)newParentViewModel, (RegisterViewModelBase)null, navigationItemViewModelBase, navigationItemToPlaceViewModel, PersistAction.Copy);
				// When the created entry is a folder, each child of the source is copied
				// recursively into it at its index as OrderId. pasteLink is false there, so the
				// children are full copies.
				if (navigationItemViewModelBase.DocumentPoco.FolderStructureType == FolderStructureType.Folder)
				{
					RegisterViewModelBase sourceRegister = navigationItemToPlaceViewModel as RegisterViewModelBase;
					for (int i = 0; i < sourceRegister.Items.Count; i++)
					{
						CopyFolderStructureEntry((RegisterViewModel)navigationItemViewModelBase, sourceRegister.Items[i], i, false);
					}
				}
			}
		}

		private DocumentPoco CloneDocumentPoco(DocumentPoco original, DocumentPoco newParent, bool pasteLink)
		{
			DocumentPoco documentPoco = new DocumentPoco();
			documentPoco.CalendarYear = original.CalendarYear;
			// The localized text is used as a format string, with the original name as argument
			// {0}.
			string format = pasteLink ? _LocalizedResourceProvider.GetStringFromLocalResource("Text_LinkOf") : _LocalizedResourceProvider.GetStringFromLocalResource("Text_CopyOf");
			documentPoco.DocumentName = string.Format(format, original.DocumentName);
			documentPoco.DocumentSettings = original.DocumentSettings;
			documentPoco.DocumentTemplate = original.DocumentTemplate;
			documentPoco.IdDocumentInfo = original.IdDocumentInfo;
			documentPoco.FolderStructureType = original.FolderStructureType;
			documentPoco.IdFilterGroup = original.IdFilterGroup;
			documentPoco.IdRegister = original.IdRegister;
			documentPoco.OrderId = original.OrderId;
			documentPoco.Parent = (IDocument)newParent;
			documentPoco.LinkSourceId = original.LinkSourceId;
			// Release id and the released document's original name are carried over for every
			// release type except Letter.
			if (original.ReleaseType != ReleaseType.Letter)
			{
				documentPoco.ReleaseId = original.ReleaseId;
				documentPoco.OriginalDocumentNameOfReleasedDoc = original.OriginalDocumentNameOfReleasedDoc;
			}
			return documentPoco;
		}
	}
}

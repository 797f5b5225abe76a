/*
 * Searches the navigation view models for documents whose name, or whose localized template title,
 * matches a search string, and then steps through the hits one at a time. The hits are kept in
 * _ResultList, and _ActualIndex points at the next hit to return. Changing the search string, the
 * case sensitivity or the full-name mode through FindNextResult runs the search again and moves
 * the cursor back to the first hit. The match text is prepared once in _CompareString: it is
 * lowercased unless the search is case-sensitive. Stepping past either end returns null and puts
 * the cursor back to 0, so the next forward call starts over at the first hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Framework.Shared.Core.AccessControl;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    public class NavigationSearchManager
    {
        #region Felder
        private IServiceLocator _ServiceLocator;
        private INavigationCmc _NavigationCmc;
        private ILocalizedResourceProvider _Localization;

        private IList<IViewModel> _ResultList;
        /// <summary>
        /// Index of the next hit that FindNextResult will return; it is reset to 0 by every new
        /// search and whenever it leaves the list.
        /// </summary>
        private int _ActualIndex;

        private string _CompareString;
        private string _SearchString;
        private bool _IsCaseSensitive;
        #endregion

        #region Ctor.

        public NavigationSearchManager(IServiceLocator sl)
        {
            _ServiceLocator = sl;
            _NavigationCmc = _ServiceLocator.GetInstance<INavigationCmc>();
            _Localization = _ServiceLocator.GetInstance<ILocalizedResourceProvider>();

            _ResultList = new List<IViewModel>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// A new value rebuilds the compare string and searches again at once; assigning the
        /// current value does nothing.
        /// </summary>
        public string SearchString
        {
            get { return _SearchString; }
            set 
            {
                if (value != _SearchString)
                {
                    _SearchString = value;
                    SetCompareString();
                    RedoSearch();
                }
            }
        }
        /// <summary>
        /// Changing this only rebuilds the compare string; the result list stays as it is until
        /// RedoSearch runs.
        /// </summary>
        public bool IsCaseSensitive
        {
            get { return _IsCaseSensitive; }
            set { if (_IsCaseSensitive != value) { _IsCaseSensitive = value;  SetCompareString();} }
        }

        /// <summary>
        /// wenn TRUE dann wird auf Gleichheit geprüft, sonst auf "enthält"
        /// </summary>
        public bool IsFullNameSearch { get; set; }
        #endregion

        #region public methods

        /// <summary>
        /// holt das nächste Suchergebnis
        /// </summary>
        public NavigationItemViewModelBase FindNextResult(string searchString, bool caseSensitiv, bool isFullNameSearch)
        {
            CheckRedoSearch(searchString, caseSensitiv, isFullNameSearch);
            return GetResultImpl(searchString, true);
        }

        private void SetCompareString()
        {
            _CompareString = IsCaseSensitive ? _SearchString : _SearchString.ToLower();     
        }


        private void CheckRedoSearch(string searchString, bool caseSensitiv, bool isFullNameSearch)
        {
            // The flags are set before SearchString, so a search started by its setter already
            // uses them. The explicit RedoSearch covers changes of case or mode alone, because the
            // SearchString setter searches only when the string itself changes.
            if (searchString != _SearchString || caseSensitiv != IsCaseSensitive || isFullNameSearch != this.IsFullNameSearch)
            {
                IsCaseSensitive = caseSensitiv;
                IsFullNameSearch = isFullNameSearch;
                SearchString = searchString;
                RedoSearch();
            }
        }

        /// <summary>
        /// Passes the current settings back in, so no new search runs and the cursor simply moves
        /// on.
        /// </summary>
        public NavigationItemViewModelBase FindNextResult()
        {
            return FindNextResult(_SearchString, IsCaseSensitive, IsFullNameSearch);
        }

        /// <summary>
        /// holt das vorherige Suchergebnis
        /// </summary>
        public NavigationItemViewModelBase FindPreviousResult(string searchString)
        {
            return GetResultImpl(searchString, false);
        }
		
		public bool HasResults(bool fetchNext)
        {
            // True while the cursor still points inside the result list.
            return _ResultList != null && _ActualIndex >= 0 && _ActualIndex < _ResultList.Count;
        }
        #endregion

        #region private methods

        private bool GetAllDocuments(IDocument d)
        {
            return true;
        }


        private bool DocumentMatched(IDocument document)
        {
            // Folders, subfolders and entries with the default FolderStructureType never match.
            if (document.FolderStructureType.EqualsAny(FolderStructureType.SubFolder, FolderStructureType.Folder, default(FolderStructureType)))
            {
                return false;
            }

            bool ok = CompareWithEntry(document.DocumentName);
            // The localized template title is checked only when the name did not match and the
            // template has a title resource name.
            if (!ok && document.DocumentTemplate.ResxNameTitle != null)
            {
                var str = _Localization.GetString(document.DocumentTemplate.ResxKeyTitle, document.DocumentTemplate.ResxNameTitle);
                ok = CompareWithEntry(str);
            }
            
            return ok;
        }

        /// <summary>
        /// Example: search "Rech" without case sensitivity gives _CompareString "rech". The name
        /// "Rechnung" becomes "rechnung", which matches in contains mode but not in full-name mode.
        /// </summary>
        private bool CompareWithEntry(string str)
        {
            var compare = IsCaseSensitive ? str : str.ToLower();
            if (this.IsFullNameSearch)
            {
                return compare == _CompareString;
            }
            else
            {
                return compare.Contains(_CompareString);
            }
            
        }

        /// <summary>
        /// Example with three hits and the cursor at 0: next returns hit 0 and moves the cursor to
        /// 1, next returns hit 1 (cursor 2), and previous sets 2-2=0 and returns hit 0 (cursor 1).
        /// Another previous gives -1, which resets the cursor to 0 and returns null.
        /// </summary>
        private NavigationItemViewModelBase GetResultImpl(string searchString, bool getNext)
        {
            // The cursor stands behind the last returned hit, so stepping back skips that hit.
            if (!getNext)
                _ActualIndex -= 2;

            if (_ResultList.Count <= _ActualIndex || _ActualIndex < 0)
            {
                _ActualIndex = 0;
                return null;
            }

            var vm = _ResultList[_ActualIndex] as NavigationItemViewModelBase;
            // An entry that is not a NavigationItemViewModelBase returns null without moving the
            // cursor, so later forward calls stop at that same position.
            if(null != vm)
            {
                _ActualIndex++;
            }
            return vm;
        }

        /// <summary>
        /// Gibt alle Viewmodel raus zu der die Search-Konditionen zutrifft
        /// </summary>
        private void RedoSearch()
        {
            // Replaces the result list with every view model whose document passes
            // DocumentMatched, and restarts the cursor at the first hit.
            _ResultList = _NavigationCmc.FindAllViewModels(DocumentMatched);
            _ActualIndex = 0;
        }
        #endregion
    }
}

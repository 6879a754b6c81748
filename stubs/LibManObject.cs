// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.LibManObject that the plug-in calls
// (the library manager object and the library loader).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibraryLoader6
    {
        /// <summary>
        /// The display names of the libraries referenced by the library manager of the application
        /// (Guid.Empty: of the project's top level), optionally only those of a title and/or company.
        /// </summary>
        string[] GetReferencedLibraries(int nProjectHandle, Guid gdApplication, string stTitleFilter, string stCompanyFilter);

        /// <summary>Adds a reference to <paramref name="stDefaultDisplayName"/> under the placeholder name.</summary>
        void LoadPlaceholderLibrary(string stPlaceholder, string stDefaultDisplayName, int nProjectHandle, Guid gdApplication, Guid gdLibManObject, bool bUpdateLanguageModel);

        /// <summary>Splits "Title, Version (Company)"; false if the name has no title.</summary>
        bool ParseDisplayName(string stDisplayName, out string stTitle, out string stCompany, out string stVersion);
    }

    /// <summary>The library manager object of an application (or of the project).</summary>
    public interface ILibManObject : IObject
    {
    }

    /// <summary>The library manager object: the display names of the referenced libraries.</summary>
    public class PlainLibManObject : ObjectBase, ILibManObject
    {
        public List<string> References = new List<string>();
    }

    /// <summary>
    /// Library references kept in the library manager object below the application (or at the top
    /// level of the project for Guid.Empty); loading a library adds its display name there.
    /// </summary>
    public class HostLibraryLoader : ILibraryLoader6
    {
        private readonly IObjectManager _objectManager;

        public HostLibraryLoader(IObjectManager objectManager)
        {
            _objectManager = objectManager;
        }

        private Guid FindLibManObject(int nProjectHandle, Guid gdApplication)
        {
            IEnumerable<Guid> candidates = gdApplication == Guid.Empty
                ? _objectManager.GetAllObjects(nProjectHandle).Where(g => _objectManager.GetMetaObjectStub(nProjectHandle, g).ParentObjectGuid == Guid.Empty)
                : _objectManager.GetMetaObjectStub(nProjectHandle, gdApplication).SubObjectGuids;
            return candidates.FirstOrDefault(g => typeof(PlainLibManObject).IsAssignableFrom(_objectManager.GetMetaObjectStub(nProjectHandle, g).ObjectType));
        }

        public string[] GetReferencedLibraries(int nProjectHandle, Guid gdApplication, string stTitleFilter, string stCompanyFilter)
        {
            Guid libMan = FindLibManObject(nProjectHandle, gdApplication);
            if (libMan == Guid.Empty)
                return new string[0];
            PlainLibManObject obj = (PlainLibManObject)_objectManager.GetObjectToRead(nProjectHandle, libMan).Object;
            return obj.References.Where(stLib =>
            {
                bool bParsed = ParseDisplayName(stLib, out string stTitle, out string stCompany, out string stVersion);
                return (stTitleFilter == null || bParsed && stTitle == stTitleFilter) && (stCompanyFilter == null || bParsed && stCompany == stCompanyFilter);
            }).ToArray();
        }

        public void LoadPlaceholderLibrary(string stPlaceholder, string stDefaultDisplayName, int nProjectHandle, Guid gdApplication, Guid gdLibManObject, bool bUpdateLanguageModel)
        {
            Guid libMan = gdLibManObject != Guid.Empty ? gdLibManObject : FindLibManObject(nProjectHandle, gdApplication);
            if (libMan == Guid.Empty)
                libMan = _objectManager.AddObject(nProjectHandle, gdApplication, Guid.NewGuid(), new PlainLibManObject(), "Library Manager", -1);
            IMetaObject metaObject = _objectManager.GetObjectToModify(nProjectHandle, libMan);
            PlainLibManObject obj = (PlainLibManObject)metaObject.Object;
            bool bAdd = !obj.References.Contains(stDefaultDisplayName);
            if (bAdd)
                obj.References.Add(stDefaultDisplayName);
            _objectManager.SetObject(metaObject, bAdd);
        }

        public bool ParseDisplayName(string stDisplayName, out string stTitle, out string stCompany, out string stVersion)
        {
            stTitle = stCompany = stVersion = null;
            if (string.IsNullOrEmpty(stDisplayName))
                return false;
            string stRest = stDisplayName.Trim();
            int nOpen = stRest.LastIndexOf('(');
            if (nOpen >= 0 && stRest.EndsWith(")"))
            {
                stCompany = stRest.Substring(nOpen + 1, stRest.Length - nOpen - 2).Trim();
                stRest = stRest.Substring(0, nOpen).Trim();
            }
            int nComma = stRest.IndexOf(',');
            if (nComma >= 0)
            {
                stVersion = stRest.Substring(nComma + 1).Trim();
                stRest = stRest.Substring(0, nComma).Trim();
            }
            stTitle = stRest;
            return stTitle.Length > 0;
        }
    }
}

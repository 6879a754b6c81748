// Host stand-in: PELTELOR.ElreVia.TextList, text lists as plain data for the object manager, and the search for the
// project's global text list through the object manager.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using HostComponentModel = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    public class TextListRow : ITextListRow
    {
        private readonly TextListObject _owner;
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        internal TextListRow(TextListObject owner, string stId, string stDefault)
        {
            _owner = owner;
            ID = stId;
            Default = stDefault ?? string.Empty;
        }

        public string ID { get; }

        public string Default { get; set; }

        public IEnumerable<string> LanguageTexts
        {
            get { return _owner.Languages.Select(GetText).ToList(); }
        }

        /// <summary>The text in the language; empty when it has none.</summary>
        public string GetText(string stLanguage)
        {
            return stLanguage != null && _texts.TryGetValue(stLanguage, out string stText) ? stText : string.Empty;
        }

        public void SetText(string stLanguage, string stText)
        {
            if (!_owner.Languages.Contains(stLanguage))
                _owner.AddLanguage(stLanguage);
            _texts[stLanguage] = stText ?? string.Empty;
        }
    }

    /// <summary>A text list: rows (id, default text, texts per language) and its languages.</summary>
    public class TextListObject : ObjectBase, ITextListObject
    {
        private readonly List<string> _languages = new List<string>();
        private readonly List<TextListRow> _rows = new List<TextListRow>();

        public TextListObject(params string[] languages)
        {
            foreach (string stLanguage in languages)
                AddLanguage(stLanguage);
        }

        public int Count
        {
            get { return _rows.Count; }
        }

        public IEnumerable<string> Languages
        {
            get { return _languages; }
        }

        public void AddLanguage(string stLanguage)
        {
            if (string.IsNullOrEmpty(stLanguage))
                throw new ArgumentException("A language needs a name", nameof(stLanguage));
            if (!_languages.Contains(stLanguage))
                _languages.Add(stLanguage);
        }

        public ITextListRow GetTextListRowAt(int nIndex)
        {
            return _rows[nIndex];
        }

        /// <summary>Adds a row; <paramref name="languageTexts"/> are the texts of the languages in their order.</summary>
        public TextListRow AddRow(string stId, string stDefault, params string[] languageTexts)
        {
            if (FindRow(stId) != null)
                throw new ArgumentException("The text list already has a row " + stId, nameof(stId));
            if (languageTexts.Length > _languages.Count)
                throw new ArgumentException("More texts than languages", nameof(languageTexts));
            TextListRow row = new TextListRow(this, stId, stDefault);
            for (int i = 0; i < languageTexts.Length; i++)
                row.SetText(_languages[i], languageTexts[i]);
            _rows.Add(row);
            return row;
        }

        public TextListRow FindRow(string stId)
        {
            return _rows.FirstOrDefault(r => r.ID == stId);
        }

        /// <summary>The language's text, the default text when the language is empty or has no text, empty when the id is unknown.</summary>
        public string GetTextFromID(string stId, string stLanguage)
        {
            TextListRow row = FindRow(stId);
            if (row == null)
                return string.Empty;
            string stText = string.IsNullOrEmpty(stLanguage) ? string.Empty : row.GetText(stLanguage);
            return stText.Length > 0 ? stText : row.Default;
        }
    }

    public class GlobalTextListObject : TextListObject, IGlobalTextListObject2
    {
        public GlobalTextListObject(params string[] languages)
            : base(languages)
        {
        }

        public void AddText(string stText, string stId)
        {
            if (FindRow(stId) == null)
                AddRow(stId, stText);
        }
    }

    /// <summary>Finds (and creates) the global text list of a project through the object manager.</summary>
    public class GlobalTextListSearcher : IGlobalTextListSearcher2
    {
        public const string GlobalTextListName = "GlobalTextList";

        private int _nProjectHandle = -1;
        private bool _bIncludeOtherProjects;

        public void Initialize(int nProjectHandle, Guid objectGuid, bool bIncludeOtherProjects)
        {
            _nProjectHandle = nProjectHandle;
            _bIncludeOtherProjects = bIncludeOtherProjects;
        }

        public IMetaObjectStub CreateGlobalTextlist()
        {
            IObjectManager objectManager = ObjectManager;
            IMetaObjectStub stub = FindIn(objectManager, _nProjectHandle);
            if (stub != null)
                return stub;
            Guid guid = objectManager.AddObject(_nProjectHandle, Guid.Empty, Guid.NewGuid(), new GlobalTextListObject(), GlobalTextListName, -1);
            return objectManager.GetMetaObjectStub(_nProjectHandle, guid);
        }

        public IMetaObjectStub SearchGlobalTextList()
        {
            IObjectManager objectManager = ObjectManager;
            IMetaObjectStub stub = FindIn(objectManager, _nProjectHandle);
            if (stub != null || !_bIncludeOtherProjects)
                return stub;
            IEngine engine = HostComponentModel.Singleton.Create<IEngine9>() ?? HostComponentModel.Singleton.Create<IEngine>();
            foreach (IProject project in engine.Projects.Projects.Where(p => p.Handle != _nProjectHandle))
            {
                stub = FindIn(objectManager, project.Handle);
                if (stub != null)
                    return stub;
            }
            return null;
        }

        private static IObjectManager ObjectManager
        {
            get { return HostComponentModel.Singleton.Create<IObjectManager>(); }
        }

        private static IMetaObjectStub FindIn(IObjectManager objectManager, int nProjectHandle)
        {
            return objectManager.GetAllObjects(nProjectHandle)
                .Select(guid => objectManager.GetMetaObjectStub(nProjectHandle, guid))
                .FirstOrDefault(stub => typeof(IGlobalTextListObject).IsAssignableFrom(stub.ObjectType));
        }
    }
}

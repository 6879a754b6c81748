// Host stand-in: PELTELOR.ElreVia.TextList, text list objects (rows with a default text and texts per language) and their search.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListRow
    {
        string ID { get; }

        string Default { get; }

        /// <summary>The texts of the list's languages, in the order of <see cref="ITextListObject.Languages"/>.</summary>
        IEnumerable<string> LanguageTexts { get; }
    }

    public interface ITextListObject : IObject
    {
        int Count { get; }

        ITextListRow GetTextListRowAt(int nIndex);

        IEnumerable<string> Languages { get; }

        /// <summary>The text of the row with the id in the language (the default text for an empty language); empty when not found.</summary>
        string GetTextFromID(string stId, string stLanguage);
    }

    /// <summary>The project's global text list (e.g. group names and dialog texts).</summary>
    public interface IGlobalTextListObject : ITextListObject
    {
    }

    public interface IGlobalTextListObject2 : IGlobalTextListObject
    {
        /// <summary>Adds a row with the default text; an existing row with the id keeps its texts.</summary>
        void AddText(string stText, string stId);
    }

    public interface IGlobalTextListSearcher2
    {
        void Initialize(int nProjectHandle, Guid objectGuid, bool bIncludeOtherProjects);

        /// <summary>Adds a global text list to the project unless it has one; returns its stub.</summary>
        IMetaObjectStub CreateGlobalTextlist();

        /// <summary>The stub of the project's global text list, or null.</summary>
        IMetaObjectStub SearchGlobalTextList();
    }
}

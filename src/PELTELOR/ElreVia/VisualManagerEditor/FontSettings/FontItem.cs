/*
 * Pairs each selectable font's shown name with the name that gets stored, and keeps these pairs in
 * one ordered list that the fonts grid shares between its cells, editors and rows. Entries are
 * appended in build order and can then be sorted by shown name. An entry is looked up either by
 * its position or by matching a stored name against both of its names.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject;
using System.Linq;
using System.Collections;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    /// <summary>
    /// DisplayName is what the grid shows and what Sort orders on. LatinName is the value a font
    /// row writes into the language setting when an entry is picked by index.
    /// </summary>
    public class FontItem
    {
        private const int ENGLISH_FONT_CODE = 1033;                     // Code for default setting of GetName generic font family method

        public string DisplayName { get;}        // font named displayed on editor

        /// <summary>
        /// Name of font in Latin (english), to avoid different codepage issues.
        /// </summary>
        public string LatinName { get;}          // font name actually used

        public FontItem(System.Drawing.Font font)            
        {
            DisplayName = font.Name;
            // The family name is requested for one fixed language code, so the stored name does
            // not change with the current UI language.
            LatinName = font.FontFamily.GetName(ENGLISH_FONT_CODE);
        }
       
        public FontItem(IVisualTargetFont font)            
        {
            DisplayName = font.WindowsMatchingFontName;
            // A target font already carries its stored name. The shown name is the matching
            // installed font name that the target reports.
            LatinName = font.FontName;
        }


        public FontItem(System.Drawing.FontFamily font)           
        {
            DisplayName = font.Name;
            LatinName = font.GetName(ENGLISH_FONT_CODE);
        }

        /// <summary>
        /// Used for generic CSS family names, which have no separate display form, so both names
        /// are the same string.
        /// </summary>
        public FontItem(string CssFontName)
        {
            DisplayName = CssFontName;
            LatinName = CssFontName;          
        }


        public override string ToString()
        {
            return DisplayName;
        }        
    }

    /// <summary>
    /// The list keeps insertion order until Sort is called. Positions in it are the integer values
    /// that font rows return from and accept into their cells. Sorting after rows have read an
    /// index therefore changes which font that index points to.
    /// </summary>
    public class FontNameList : ICollection
    {
        private List<FontItem> _fontList;

        public FontNameList()
        {
            _fontList = new List<FontItem>();
        }

        public void Add(FontItem newFontItem)
        {
            this._fontList.Add(newFontItem);
        }
       

        public List<string> GetDisplayFonts()
        {
            return _fontList.Select((FontItem item) => item.DisplayName).ToList();
        }

        /// <summary>
        /// Returns null when the list is empty or the index is negative. This lets a row turn the
        /// "no match" value -1 into an empty name. Any other index goes straight to the list
        /// indexer.
        /// </summary>
        public FontItem this[int index]
        {
            get
            {
                if (_fontList.Count > 0)
                {
                    if (index >= 0)
                    {
                        return _fontList[index];
                    }
                }
                return default(FontItem);
            }
        }

        public int GetIndexFromFontName(string stFontname)
        {
            // Compares the stored name with both names of each entry and returns the first hit, or
            // -1 if nothing matches. Font rows treat -1 as "show the raw text instead of an
            // index".
            return _fontList.FindIndex((FontItem item) => item.DisplayName == stFontname || item.LatinName == stFontname);
        }

        #region ICollection Members

        public int Count
        {
            get { return ((ICollection<FontItem>)_fontList).Count; }
        }

        public bool IsReadOnly
        {
            // A List is never read-only, so this always returns false.
            get { return ((ICollection<FontItem>)_fontList).IsReadOnly; }
        }

        public object SyncRoot
        {
            get { return ((ICollection)_fontList).SyncRoot; }
        }

        public bool IsSynchronized
        {
            get { return ((ICollection)_fontList).IsSynchronized; }
        }

        public void CopyTo(System.Array array, int index)
        {
            ((ICollection)_fontList).CopyTo(array, index);
        }

        public void Sort()
        {
            // Orders by DisplayName using the current culture's string comparison. LatinName plays
            // no part in the order.
            _fontList.Sort((FontItem a, FontItem b) => a.DisplayName.CompareTo(b.DisplayName) );
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return ((ICollection)_fontList).GetEnumerator();
        }

        #endregion

    }
}

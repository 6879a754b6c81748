/*
 * Stands for the empty choice in a style list: it shows the localized nothing-selected text and
 * stores a null display name.
 */
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    class NoStyleItem:IStyleListItem
    {
        public override string ToString()
        {
            return Strings.NothingSelected;
        }

        #region IStyleListItem Members
        public string DisplayNameToStore
        {
            get { return null; }
        }
        #endregion
    }
}

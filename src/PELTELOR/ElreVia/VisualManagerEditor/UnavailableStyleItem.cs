/*
 * Stands for a style list entry whose stored name refers to a style that is not installed. The
 * list shows the name followed by a localized not-installed marker in angle brackets, while only
 * the bare name is stored back.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    [DebuggerDisplay("UnavailableStyleItem: {ToString()}")]
    class UnavailableStyleItem : IStyleListItem
    {
        #region Field(s)
        private string _stDisplayName;
        #endregion

        #region Constructor(s)
        public UnavailableStyleItem(string stDisplayName)
        {
            // The assert runs only in debug builds, so a release build accepts null here.
            Debug.Assert(stDisplayName != null, "stDisplayName != null");

            _stDisplayName = stDisplayName;
        }
        #endregion

        #region Method(s)
        public override string ToString()
        {
            return string.Format("{0} <{1}>", _stDisplayName, Strings.NotInstalled);
        }
        #endregion

        #region IStyleListItem Members
        public string DisplayNameToStore
        {
            get { return _stDisplayName; }
        }
        #endregion
    }
}

/*
 * Adds a string check that is true when no character is upper case, so an empty string also counts
 * as lower case.
 */
using System.Linq;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    internal static class ExtensionMethods
    {
        internal static bool IsLower(this string st)
        {
            return !st.Any(c => char.IsUpper(c));
        }
    }
}

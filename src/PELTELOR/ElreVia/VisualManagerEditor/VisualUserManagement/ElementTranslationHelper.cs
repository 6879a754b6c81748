/*
 * Produces display names for visual elements and their sub-elements, together with a canonical
 * name, and prefers localized names when the element identification implements
 * IVisualElementIdentification6.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    internal static class ElementTranslationHelper
    {
        /// <summary>
        /// Maps six internal shape enum names to readable names; Dictionary.Add would throw during
        /// type initialization if a key were repeated.
        /// </summary>
        static ElementTranslationHelper()
        {
            s_dictEnum2Name = new Dictionary<string, string>();
            s_dictEnum2Name.Add("VISU_ST_RECTANGLE", "Rectangle");
            s_dictEnum2Name.Add("VISU_ST_ROUNDRECT", "Rounded Rectangle");
            s_dictEnum2Name.Add("VISU_ST_CIRCLE", "Ellipse");
            s_dictEnum2Name.Add("VISU_PT_POLYGON", "Polygon");
            s_dictEnum2Name.Add("VISU_PT_POLYLINE", "Polyline");
            s_dictEnum2Name.Add("VISU_PT_POLYBEZIERS", "Curve");
        }

        public static string GetLocalizedSubElementName(
            IVisualElementIdentification elemIdent,
            int iIndex)
        {
            return GetLocalizedSubElementName(elemIdent, iIndex, out _);
        }

        /// <summary>
        /// The canonical name is the raw sub-element type, replaced by its mapped name when the
        /// table has one, so VISU_ST_CIRCLE becomes Ellipse. Without IVisualElementIdentification6
        /// the raw type is returned unchanged. With it, a localized entry that differs from the raw
        /// type wins, while one equal to the raw type falls back to the canonical name, so
        /// VISU_ST_CIRCLE localized as VISU_ST_CIRCLE returns Ellipse.
        /// </summary>
        public static string GetLocalizedSubElementName(
            IVisualElementIdentification elemIdent,
            int iIndex,
            out string stCanonicalName)
        {
            if (elemIdent == null)
                throw new ArgumentNullException("elemIdent");

            // The assert runs only in debug builds; in release builds an index out of range throws
            // from the array access instead.
            Debug.Assert(iIndex < elemIdent.SubElementTypes.Length);

            string stName =
                stCanonicalName =
                elemIdent.SubElementTypes[iIndex];

            string stMapped;
            if (s_dictEnum2Name.TryGetValue(stCanonicalName, out stMapped))
                stCanonicalName = stMapped;

            if (elemIdent is IVisualElementIdentification6)
            {
                IVisualElementIdentification6 id6 =
                    (IVisualElementIdentification6)elemIdent;

                Debug.Assert(iIndex < id6.LocalizedSubElementTypes.Length);
                stMapped = id6.LocalizedSubElementTypes[iIndex];

                if (stMapped != stName)
                    stName = stMapped;
                else
                    stName = stCanonicalName;
            }

            return stName;
        }

        public static string GetLocalizedElementName(IVisualElementIdentification elemIdent)
        {
            return GetLocalizedElementName(elemIdent, out _);
        }

        /// <summary>
        /// The canonical name is always elemIdent.Name; the returned name is the localized name
        /// from IVisualElementIdentification6 when available, otherwise Name as well, with no table
        /// lookup.
        /// </summary>
        public static string GetLocalizedElementName(
            IVisualElementIdentification elemIdent,
            out string stCanonicalName)
        {
            if (elemIdent == null)
                throw new ArgumentNullException("elemIdent");

            IVisualElementIdentification6 id6 = elemIdent
                as IVisualElementIdentification6;

            string stName = stCanonicalName = elemIdent.Name;

            if (id6 != null)
                stName = id6.LocalizedName;

            return stName;
        }

        /// <summary>
        /// Lookup is by exact, case-sensitive key, since the dictionary uses the default string
        /// comparer.
        /// </summary>
        private static Dictionary<string, string> s_dictEnum2Name;
    }
}

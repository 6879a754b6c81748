/*
 * Exposes compiler-version flags; each getter asks the compiler version manager from APEnvironment
 * on every read whether the project's compiler is at least a fixed four-part version.
 */
using System;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    public static class CompilerVersions
    {
        public static bool LT_V33_2_0
        {
            // Negates the greater-or-equal check, so this is true only below 3.3.2.0.
            get { return !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0); }
        }

        public static bool GE_V35_6_0
        {
            // In these names the first two digits are major and minor, so GE_V35_6_0 checks
            // 3.5.6.0.
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); }
        }

        public static bool GE_V35_8_0
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
        }

        public static bool GE_V35_10_0
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); }
        }

        public static bool GE_V35_14_0
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0); }
        }

        public static bool GE_V35_18_0
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 18, 0); }
        }

        /// <summary>
        /// Holds the same version that LT_V33_2_0 tests, as a Version value.
        /// </summary>
        public static readonly Version V33_2_0 = new Version(3, 3, 2, 0);
    }
}

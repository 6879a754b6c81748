using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    /// <summary>
    /// Registry of user-management export file formats. Each entry becomes one context menu item,
    /// in the order it was registered.
    /// </summary>
    static class ExportFileVersions
    {
        #region Version strings
        /// <summary>
        /// Version strings are "V" followed by a System.Version string of two to four parts,
        /// because GetVersion strips the "V" and parses the rest.
        /// </summary>
        static internal string UpTo_V35_6_0;
        static internal string SinceV35_6_0;
        /// <summary>
        /// The current version to use with new exports
        /// </summary>
        static internal string Current;
        #endregion

        #region Fields
        static List<ExportFileVersionDescription> s_lstExportFileVersionDescription;
        #endregion

        #region Static constructor
        static ExportFileVersions()
        {
            ExportFileVersions.UpTo_V35_6_0 = "V1.0.0.1";
            ExportFileVersions.SinceV35_6_0 = "V1.0.0.2";

            s_lstExportFileVersionDescription = new List<ExportFileVersionDescription>();
            // The order of these calls is the order of the entries in the export context menu.
            s_lstExportFileVersionDescription.Add( new ExportFileVersionDescription(UpTo_V35_6_0, Strings.Visu_UserMgmt_Export_UpToV35_6_0));
            s_lstExportFileVersionDescription.Add(new ExportFileVersionDescription(SinceV35_6_0, Strings.Visu_UserMgmt_Export_V35_6_0));

            // New exports use the newest format; a new format must be registered above and Current
            // moved to it.
            ExportFileVersions.Current = ExportFileVersions.SinceV35_6_0;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the Version object of a version that has been encoded as a string
        /// </summary>
        /// <param name="stVersion">A versions that has been encoded as a string</param>
        /// <returns>Version object with the version information</returns>
        static private Version GetVersion(string stVersion)
        {
            // Empty strings are rejected as well as null.
            if(String.IsNullOrEmpty(stVersion))
            {
                throw new ArgumentException("stVersion must not be null");
            }

            if(!stVersion.StartsWith("V"))
            {
                throw new ArgumentException("stVersion has an invalid format");
            }


            return new Version(stVersion.Substring(1));   // remove the leading 'V'
        }

        /// <summary>
        /// Determines if stVersion is smaller or equal to stVersionToCheckAgainst
        /// </summary>
        /// <param name="stVersion">First version, needs to be provided as 'Vxx.xx.xx.xx' </param>
        /// <param name="stVersionToCheckAgainst">Second version,needs to be provided as 'Vxx.xx.xx.xx'</param>
        /// <returns>True, if stVersion is smaller or equal to stVersionToCheckAgainst</returns>
        static internal bool IsLE(string stVersion, string stVersionToCheckAgainst)
        {
            Version v = GetVersion(stVersion);
            Version v1 = GetVersion(stVersionToCheckAgainst);
            return (v <= v1);
        }

        /// <summary>
        /// Creates a ContextMenu for context-menu that is to be used when the user tries to export a certain subset  of the user-management
        /// </summary>
        /// <param name="exportUserManagementDelegate">Delegate that will be called with version number track on the menuitem clicked</param>
        /// <returns>A ContextMenu with entries that allow the user to select a certain export version</returns>
        static internal ContextMenu GetContextMenu(ExportUserManagementDelegate exportUserManagementDelegate)
        {
            ContextMenu exportContextMenu = new ContextMenu();
            foreach (ExportFileVersionDescription fvd in s_lstExportFileVersionDescription)
            {
                // Each item carries its own version string; the handler reads it from the sender
                // instead of capturing the loop variable.
                MenuItem miExportFileVersion = new ExportFileMenuItem(fvd.TextualDescription, fvd.Version);
                miExportFileVersion.Click += delegate(object sender, EventArgs e)
                {
                    // Only ExportFileMenuItem senders invoke the delegate; any other sender is
                    // ignored.
                    if (sender is ExportFileMenuItem)
                    {
                        ExportFileMenuItem efmi = (ExportFileMenuItem)sender;
                        exportUserManagementDelegate.Invoke(efmi.Version);
                    }
                };
                exportContextMenu.MenuItems.Add(miExportFileVersion);
            }

            return exportContextMenu;
        }


        internal static bool GE_V35_6_0(string stVersionToCheck)
        {
            Version v35_6_0 = GetVersion(ExportFileVersions.SinceV35_6_0);
            Version vToCheck = GetVersion(stVersionToCheck);

            return (vToCheck >= v35_6_0);
        }

       #endregion

        #region Nested types

        #region Internal Nested types
        /// <summary>
        /// Receives the version string of the menu entry the user clicked.
        /// </summary>
        internal delegate void ExportUserManagementDelegate(string stExportVersion);
        #endregion

        #region Private Nested types
        private class ExportFileVersionDescription
        {
            #region Fields
            string _stVersion;
            string _stTextualDescription;
            #endregion

            #region C# Properties
            internal string Version
            {
                get { return _stVersion; }
            }
            internal string TextualDescription
            {
                get { return _stTextualDescription; }
            }
            #endregion

            #region Constructors
            internal ExportFileVersionDescription(string stVersion, string stTextualDescription)
            {
                _stVersion = stVersion;
                _stTextualDescription = stTextualDescription;
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Menu item that remembers the export version string it stands for.
        /// </summary>
        private class ExportFileMenuItem : MenuItem
        {
            #region Fields
            string _stVersion;
            #endregion

            #region C# Properties
            internal string Version
            {
                get { return _stVersion; }
            }
            #endregion

            #region Constructors
            internal ExportFileMenuItem(string stText, string stVersion)
                : base(stText)
            {
                _stVersion = stVersion;
            }
            #endregion
        }
        #endregion
    }
}

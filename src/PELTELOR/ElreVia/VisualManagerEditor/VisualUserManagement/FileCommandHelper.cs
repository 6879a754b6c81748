/*
 * Imports and exports a visualization user management as a semicolon-separated UTF-16 text file,
 * and shows the open and save dialogs used to pick that file. The layout is a version line, a
 * "Usergroups:" header with one six-field line per group, then a "User:" header with one line per
 * user. ExportUserMgmt writes these parts in that order and ImportUserMgmt reads them back in the
 * same order. An import builds a fresh user management object and gives it to the parent page as
 * an undoable action only if every line parsed. User descriptions are masked on export and
 * unmasked on import, so the ';', '#' and tab characters inside them survive the split on ';'.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement {
    /// <summary>
    /// Holds only static members; abstract plus the protected constructor means no direct instance
    /// can be created.
    /// </summary>
    internal abstract class FileCommandHelper {
        /// <summary>
        /// Shows a modal open dialog limited to *.csv, owned by the application frame; on OK the
        /// chosen path comes back in stFileName with true, otherwise stFileName is null and the
        /// result is false.
        /// </summary>
        public static bool DisplayStandardOpenFileDialog(string stTitle, out string stFileName) {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = ".csv";
            dlg.Filter = "csv files (*.csv)|*.csv";
            dlg.Title = stTitle;
            if (DialogResult.OK == dlg.ShowDialog(APEnvironment.FrameForm)) {
                stFileName = dlg.FileName;
                return true;
            }
            stFileName = null;
            return false;
        }

        /// <summary>
        /// Checks, whether the given version is covered by the current export functionality
        /// </summary>
        private static bool HasSupportedVersion(string stVersion) {
            bool bHasVersion = true;
            if (bHasVersion) {
                // The version line must be nonempty and start with "V"; a null line (empty file)
                // or any other text fails here before any parsing.
                bHasVersion = !string.IsNullOrEmpty(stVersion) && stVersion.StartsWith("V");
            }
            if (bHasVersion) {
                // Substring(1) strips the "V", so "V1.2" is parsed as Version 1.2; text that
                // System.Version cannot parse throws, and ImportUserMgmt's catch reports that as
                // ImportFailed.
                Version expectedVersion = new Version(stVersion.Substring(1));
                Version currentVersion = new Version(ExportFileVersions.Current.Substring(1));
                // Files of the current format or an older one are accepted; a newer one is
                // rejected, e.g. a file version of 2.0 against a current 1.5 gives false.
                bHasVersion = expectedVersion <= currentVersion;
            }
            return bHasVersion;
        }

        /// <summary>
        /// Returns true only when the file existed, every group and user line parsed, and the
        /// result was handed to parentPage; the UserMgmt argument is not read. The file must be
        /// read in order: version, group header, group lines, user header, then user lines.
        /// </summary>
        public static bool ImportUserMgmt(string stPath, IVisuUserManagement UserMgmt, VisuUserManagementPage parentPage) {
            bool bOK = true;
            bool bVersionError = false;
            try {
                // Both an existing file and a loaded frame are required; otherwise bOK turns false
                // and the generic import error is shown below.
                if (AuthFile.Exists(stPath) && (null != APEnvironment.Engine.Frame)) {
                    AuthFileStream fileStream = new AuthFileStream(stPath, FileMode.Open, FileAccess.Read);
                    if (null != fileStream) {
                        if (fileStream.CanRead) {
                            IVisuUserManagement newUserMgmt = APEnvironment.CreateVisuUserManagement();
                            StreamReader sr = null;

                            fileStream.Position = 0;
                            // Encoding.Unicode (UTF-16) matches the writer used by ExportUserMgmt;
                            // reading starts at position 0.
                            sr = new StreamReader(fileStream, Encoding.Unicode);

                            string line = string.Empty;
                            string version = sr.ReadLine();
                            // Parsing goes on with bOK false, so both loops below are skipped;
                            // bVersionError later picks the unsupported-version message instead of
                            // the generic one.
                            if (!HasSupportedVersion(version)) {
                                bOK = false;
                                bVersionError = true;
                            }

                            line = sr.ReadLine();
                            // The second line must be exactly the group header; anything else
                            // stops the import.
                            if (line != _sGroups) {
                                bOK = false;
                            }
                            // groupId keeps the highest group id read, starting at 1; e.g. ids 1,
                            // 4, 2 leave it at 4 and SetActualGroupId then gets 5.
                            int groupId = 1;
                            // Group lines are read until the user header, end of file, or the
                            // first bad line.
                            while (((line = sr.ReadLine()) != null) && (line != _sUser) && bOK) {
                                string[] stbValues = line.Split(';');
                                // Exactly six fields are required: id, name, auto-logoff flag,
                                // logoff time value, time unit and right-to-change-user flag; any
                                // other count stops the import.
                                if (stbValues.Length == 6) {
                                    int newGroupId = Convert.ToInt32(stbValues[0]);
                                    string newGroupName = stbValues[1];
                                    // Flags are compared case-sensitively with "TRUE", which
                                    // matches the upper-cased bool text written on export; any
                                    // other text means false.
                                    bool newGroupAutoLogOff = stbValues[2].Equals("TRUE");
                                    int newGroupLogOffTimeValue = Convert.ToInt32(stbValues[3]);
                                    string strNewGroupLogOffTimeUnit = stbValues[4];
                                    // The unit defaults to Minutes and changes only if the text
                                    // equals the enum name Seconds or Hours, so an unknown unit is
                                    // read as Minutes.
                                    TimeUnit newGroupLogOffTimeUnit = TimeUnit.Minutes;
                                    if (strNewGroupLogOffTimeUnit == TimeUnit.Seconds.ToString()) {
                                        newGroupLogOffTimeUnit = TimeUnit.Seconds;
                                    }
                                    else if (strNewGroupLogOffTimeUnit == TimeUnit.Hours.ToString()) {
                                        newGroupLogOffTimeUnit = TimeUnit.Hours;
                                    }
                                    bool newGroupRightToChangeUser = stbValues[5].Equals("TRUE");

                                    IVisuGroup newGroup = newUserMgmt.GetGroups().Create(newGroupName, newGroupAutoLogOff, newGroupLogOffTimeValue, newGroupLogOffTimeUnit, newGroupRightToChangeUser, string.Empty);
                                    // The id from the file overwrites the one Create assigned, so
                                    // user lines, which refer to groups by id, resolve against the
                                    // file's numbering.
                                    newGroup.Id = newGroupId;
                                    if (groupId < newGroupId) {
                                        groupId = newGroupId;
                                    }
                                    // The group name is added to the global text list through the
                                    // parent page, and the returned id becomes the group's name
                                    // index.
                                    string stLangId = parentPage.AddGroupNameToGlobalTextList(newGroupName);
                                    newGroup.GroupNameIndex = stLangId;
                                    newUserMgmt.GetGroups().AddGroupToObject(newGroup, -1, newUserMgmt);
                                }
                                else {
                                    bOK = false;
                                }
                            }
                            if (bOK) {
                                newUserMgmt.SetActualGroupId(++groupId);
                            }
                            // After the group loop, line holds the user header, null, or the last
                            // line read; anything but the header fails the import.
                            if (line != _sUser) {
                                bOK = false;
                            }
                            // User ids in the new object restart at 0.
                            newUserMgmt.SetActualUserId(0);
                            while (((line = sr.ReadLine()) != null) && bOK) {
                                string[] stbValues = line.Split(';');
                                string newUserDescription = string.Empty;
                                // User fields are name, full name, access flag, password, group id
                                // or '|'-separated group ids, deactivated flag, and an optional
                                // masked description.
                                string newUserName = stbValues[0];
                                string newUserFullName = stbValues[1];
                                // Export always writes TRUE here; the value is passed negated to
                                // Create.
                                bool newUserAccessLevel = stbValues[2].Equals("TRUE");
                                string newUserPW = stbValues[3];
                                // The whole group field is resolved to one name; when it contains
                                // '|', each id is also resolved on its own into groupNames, e.g.
                                // "2|5" gives two names.
                                string newUserGroupName = parentPage.GetGroupNameFromBufferedGroups(stbValues[4], newUserMgmt.GetGroups());
                                List<string> groupNames = new List<string>();
                                if (stbValues[4].Contains('|')) {
                                    string[] ids = stbValues[4].Split('|');
                                    foreach (string id in ids) {
                                        groupNames.Add(parentPage.GetGroupNameFromBufferedGroups(id, newUserMgmt.GetGroups()));
                                    }
                                }
                                bool newUserIsDeactivated = stbValues[5].Equals("TRUE");
                                // A seventh field (the description) is accepted only when
                                // ExportFileVersions.GE_V35_6_0 accepts the file's version; for
                                // older versions it fails the import.
                                if (6 < stbValues.Length) {
                                    if (ExportFileVersions.GE_V35_6_0(version)) {
                                        newUserDescription = UnmaskUserDescription(stbValues[6]);
                                    }
                                    else {
                                        bOK = false;
                                    }
                                }
                                IVisuUser newUser = null;
                                {
                                    IVisuUserList2 userList2 = newUserMgmt.GetUser() as IVisuUserList2;
                                    // Multi-group creation needs the IVisuUserList2 interface and
                                    // at least one parsed group name; otherwise the user is
                                    // created with the single resolved group name.
                                    if ((null != userList2) && (groupNames.Count > 0)) {
                                        newUser = userList2.Create(newUserName, newUserFullName, newUserPW, groupNames, newUserDescription, newUserIsDeactivated, !newUserAccessLevel);
                                    }
                                    else {
                                        newUser = newUserMgmt.GetUser().Create(newUserName, newUserFullName, newUserPW, newUserGroupName, newUserDescription, newUserIsDeactivated, !newUserAccessLevel);
                                    }
                                }
                                newUserMgmt.GetUser().AddUserToObject(newUser, -1, newUserMgmt);

                                if (newUser != null) {
                                    IVisuGroup g = newUserMgmt.GetGroups()[newUser.Group];
                                    // The user becomes a member of its group unless the group
                                    // cannot be found or is named "None".
                                    if (g != null && g.Name != "None") {
                                        g.AddMember(newUser);
                                    }
                                }
                            }
                            sr.Close();
                            fileStream.Close();
                            if (bOK) {
                                // Only a fully successful parse reaches the page, wrapped in an
                                // undo action built from the page's visual manager object and the
                                // new user management.
                                parentPage.PerformUndoImportUserMgmt(new UndoImportVisuUserMgmtAction(parentPage.GetVisualManagerObject6(true), parentPage, newUserMgmt));
                            }
                        }
                        else {
                            bOK = false;
                        }
                    }
                    else {
                        bOK = false;
                    }
                }
                else {
                    bOK = false;
                }
                // A version error has priority over the generic error, and neither message is
                // shown for a successful import.
                if (bVersionError) {
                    APEnvironment.MessageService.Information(Strings.Visu_UserMgmt_ImportErrorUnsupportedVersion, "VisualManagerEditor_Visu_UserMgmt_ImportErrorUnsupportedVersion");
                }
                else if (!bOK) {
                    APEnvironment.MessageService.Information(Strings.Visu_UserMgmt_ImportError, "VisualManagerEditor_Visu_UserMgmt_ImportError");
                }
            }
            catch (Exception ex) {
                // Cancellation, access, path and I/O exceptions, and InvalidOperationException, go
                // back to the caller; others, such as a FormatException from Convert.ToInt32 on a
                // non-numeric id, show ImportFailed unless the cancellation is silent, and the
                // import returns false.
                if (ex is CancelledByUserException ||
                    ex is InvalidOperationException ||
                    ex is System.IO.FileNotFoundException ||
                    ex is NotSupportedException ||
                    ex is WrongEncryptionPasswordException ||
                    ex is UnauthorizedAccessException ||
                    ex is System.IO.PathTooLongException ||
                    ex is System.IO.DirectoryNotFoundException ||
                    ex is System.IO.IOException) {
                    throw;
                }
                if (!(ex is SilentOperationCancelledException)) {
                    APEnvironment.MessageService.Error(Strings.ImportFailed, "VisualManagerEditor_ImportFailed");
                }
                bOK = false;
            }
            return bOK;
        }

        /// <summary>
        /// The dialog is prefilled with the file name and folder of the incoming stFileName; on
        /// cancel stFileName is set to null and false is returned.
        /// </summary>
        public static bool DisplayStandardSaveFileAsDialog(string stTitle, ref string stFileName) {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = "csv";
            dlg.Filter = "csv files (*.csv)|*.csv";
            dlg.Title = stTitle;
            dlg.FileName = Path.GetFileName(stFileName);
            dlg.InitialDirectory = Path.GetDirectoryName(stFileName);
            if (DialogResult.OK == dlg.ShowDialog(APEnvironment.FrameForm)) {
                stFileName = dlg.FileName;
                return true;
            }
            stFileName = null;

            return false;
        }

        /// <summary>
        /// Builds the whole file text in memory and then copies it to stPath; returns false without
        /// writing when no frame is loaded or on any exception.
        /// </summary>
        public static bool ExportUserMgmt(string stPath, IVisuUserManagement UserMgmt, string stExportVersion) {
            const char c = ';';
            try {
                if (APEnvironment.Engine.Frame != null) {
                    bool bHasDescription = false;
                    // FileMode.Create overwrites an existing file at stPath.
                    using (AuthFileStream fileStream = new AuthFileStream(stPath, FileMode.Create, FileAccess.Write)) {
                        if (null != fileStream) {
                            // Records are first written into a memory stream and reach the file
                            // only after all of them are written.
                            Stream memStream = new ChunkedMemoryStream();
                            StreamWriter sw = new StreamWriter(memStream, Encoding.Unicode);
                            IVisuUserList users = UserMgmt.GetUser();
                            IVisuGroupList groups = UserMgmt.GetGroups();
                            // For a version that allows descriptions, the description column is
                            // kept only if at least one user has a nonempty description; otherwise
                            // the version written is lowered to UpTo_V35_6_0 to match the
                            // six-field user lines.
                            if (ExportFileVersions.GE_V35_6_0(stExportVersion)) {
                                bool bSomeUserDescrIsNotEmpty = false;
                                IVisuUser[] users6 = users.GetAll();
                                if (users6 != null) {
                                    int nCount = users6.Length;
                                    // n advances only while no description has been found, so the
                                    // loop stops at the first user that has one.
                                    for (int n = 0; n < nCount && !bSomeUserDescrIsNotEmpty;) {
                                        bSomeUserDescrIsNotEmpty = !string.IsNullOrEmpty(users6[n].Description);
                                        if (!bSomeUserDescrIsNotEmpty) {
                                            ++n;
                                        }
                                    }
                                }
                                bHasDescription = bSomeUserDescrIsNotEmpty;
                                if (!bHasDescription) {
                                    stExportVersion = ExportFileVersions.UpTo_V35_6_0;
                                }
                            }

                            sw.WriteLine(stExportVersion);

                            sw.WriteLine(_sGroups);

                            // Each group line follows the six-field layout that the import
                            // expects, with booleans upper-cased to TRUE or FALSE.
                            foreach (IVisuGroup group in groups) {
                                sw.Write(group.Id);
                                sw.Write(c);
                                sw.Write(group.Name);
                                sw.Write(c);
                                sw.Write(group.AutoLogOff.ToString().ToUpper());
                                sw.Write(c);
                                sw.Write(group.LogOffTimeValue);
                                sw.Write(c);
                                sw.Write(group.LogOffTimeUnit.ToString());
                                sw.Write(c);
                                sw.Write(group.RightToChangeUser.ToString().ToUpper());
                                sw.Write("\r\n");
                            }

                            sw.WriteLine(_sUser);

                            int lastGroupId = -1;
                            foreach (IVisuUser user in users) {
                                sw.Write(user.Name);
                                sw.Write(c);
                                sw.Write(user.FullName);
                                sw.Write(c);
                                // The access field is always written as TRUE.
                                sw.Write("TRUE");
                                sw.Write(c);
                                sw.Write(user.Password);
                                sw.Write(c);
                                // Users whose IVisuUser2 Groups list is not empty get their group
                                // ids joined with '|', e.g. ids 2 and 5 give "2|5"; others get the
                                // id of user.Group. An unknown group name is written as -1.
                                if (user is IVisuUser2 && ((IVisuUser2)user).Groups != null && ((IVisuUser2)user).Groups.Count() > 0) {
                                    int i = 0;
                                    foreach (string group in ((IVisuUser2)user).Groups) {
                                        if (i != 0) {
                                            sw.Write('|');
                                        }
                                        lastGroupId = GetGroupId(groups, group);
                                        sw.Write(lastGroupId);
                                        ++i;
                                    }
                                }
                                else {
                                    lastGroupId = GetGroupId(groups, user.Group);
                                    sw.Write(lastGroupId);
                                }
                                sw.Write(c);
                                sw.Write(user.IsDeactivated.ToString().ToUpper());
                                // The description column is added only when bHasDescription is
                                // set, so all user lines in one file have the same number of
                                // fields.
                                if (bHasDescription) {
                                    sw.Write(c);
                                    sw.Write(MaskUserDescription(user.Description));
                                }
                                sw.Write("\r\n");
                            }
                            sw.Flush();

                            // The memory stream is rewound and then copied to the file in
                            // 4096-byte blocks.
                            memStream.Position = 0;
                            byte[] buffer = new byte[4096];
                            int nBytesRead;
                            while ((nBytesRead = memStream.Read(buffer, 0, buffer.Length)) > 0) {
                                fileStream.Write(buffer, 0, nBytesRead);
                            }
                            memStream.Flush();
                            fileStream.Close();
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (SilentOperationCancelledException) {
                return false;
            }
            catch (Exception ex) {
                string stError = string.Format(Strings.Visu_UserMgmt_Export, ex.Message);
                APEnvironment.MessageService.Error(stError, "VisualManagerEditor_Visu_UserMgmt_Export_Error");
                return false;
            }
        }

        /// <summary>
        /// '#' --> '#35\t', ';' --> '#59\t', '\t' --> '#9\t'
        /// </summary>
        private static string MaskUserDescription(string stDescription) {
            // A null or empty description is returned unchanged.
            if (string.IsNullOrEmpty(stDescription)) {
                return stDescription;
            }
            StringBuilder sb = new StringBuilder();
            // Only the keys are used as a set; the values stay null.
            Dictionary<char, object> protectedCharacterSet = new Dictionary<char, object>() {
                { ';', null }, // keine vorhandenen ';' verlieren
                { '#', null }, // Maskierung kontextbedingt eindeutig halten
                { '\t', null } // damit man an den Ersetzungen weiß, dass im Original TABs standen
            };
            char[] characters = stDescription.ToCharArray();
            foreach (char c1 in characters) {
                if (protectedCharacterSet.ContainsKey(c1)) {
                    // Each protected character becomes '#', its decimal code and a tab, so "a;b"
                    // becomes "a#59\tb".
                    sb.AppendFormat("#{0}\t", (int)c1);
                }
                else {
                    sb.Append(c1);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Inverse Umsetzung aus ::MaskUserDescription
        /// Problembehandlung in der Umsetzung:
        /// Unbekannte Maske '#<do-not-care>' --> Importabbruch
        /// </summary>
        private static string UnmaskUserDescription(string stMaskedDescription) {
            // A null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(stMaskedDescription)) {
                return stMaskedDescription;
            }
            StringBuilder sb = new StringBuilder();
            char[] characters = stMaskedDescription.ToCharArray();
            int maxIndex = characters.Length;
            int n = 0;
            int maskedCharacter = 0;
            // Normal copies characters until a '#'; MaskedCharacter collects decimal digits until
            // the closing tab and then appends that code as a character, e.g. "#59\t" gives ';'.
            // Any other character after '#' appends Strings.Visu_UserMgmt_ImportAborted and ends
            // the loop through Error. If the input ends inside a mask, the pending digits are
            // dropped.
            for (UmaskState state = UmaskState.Normal; n < maxIndex && UmaskState.Error != state; ++n) {
                switch (state) {
                    case UmaskState.Normal:
                        if ('#' == characters[n]) {
                            state = UmaskState.MaskedCharacter;
                            maskedCharacter = 0;
                        }
                        else {
                            sb.Append(characters[n]);
                        }
                        break;
                    case UmaskState.MaskedCharacter:
                        if (char.IsDigit(characters[n])) {
                            // Digits build the decimal code one at a time: '5' then '9' give 5 and
                            // then 59.
                            maskedCharacter = maskedCharacter * 10 + (int)(characters[n] - '0');
                        }
                        else {
                            if ('\t' == characters[n]) {
                                state = UmaskState.Normal;
                                sb.Append((char)maskedCharacter);
                            }
                            else {
                                state = UmaskState.Error;
                                sb.Append(Strings.Visu_UserMgmt_ImportAborted);
                            }
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <param name="groups"></param>
        /// <param name="groupname"></param>
        /// <returns>-1, if groupname is unknown</returns>
        private static int GetGroupId(IVisuGroupList groups, string groupname) {
            // The first group whose name matches exactly, case-sensitively, gives its id; if none
            // matches, -1 is returned.
            int groupId = -1;
            foreach (IVisuGroup g in groups) {
                if (g.Name.Equals(groupname)) {
                    groupId = g.Id;
                    return groupId;
                }
            }
            return groupId;
        }
        /// <summary>
        /// Header lines written by the export; the import compares lines against them exactly.
        /// </summary>
        private static string _sGroups = "Usergroups:";
        private static string _sUser = "User:";

        /// <summary>
        /// Zustandsdefinition für einen Algorithmus, der mit einer nicht 'hübschen' Eingabe, umgeht
        /// </summary>
        private enum UmaskState {
            Normal,
            MaskedCharacter,
            /// <summary>
            /// Reaching Error stops UnmaskUserDescription's loop.
            /// </summary>
            Error
        }

        /// <summary>
        /// Protected so that no instance can be created from outside a derived class.
        /// </summary>
        protected FileCommandHelper() {
            //Hilfsklasse
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    /// <summary>
    /// Dialog that updates user-group access rights on the visualization elements and hotkeys of
    /// the whole project. All work runs through RunCheckofVisus, whose flags choose either a
    /// read-only scan or one write action.
    /// </summary>
    public class VisuUserMgmtUpdateDialog : Form 
    {
        //Referenz zur Visualisierungsseite
        private VisuUserManagementPage _parent;

        //Liste der nicht verwendeten Gruppennamen
        List<string> _GroupsNotUsedInElements = new List<string>();

        //Flag das anzeigt, ob keine Bedienelemente Zugriffsrechte besitzen
        private bool _bNoElementUsesAccessRights = false;

        /// <summary>
        /// Guid of the object whose hotkeys are currently being processed; set in RunCheckofVisus
        /// before any hotkey message is written.
        /// </summary>
        private Guid _HotkeyMessageGuid = Guid.Empty;

        //Flag das anzeigt, dass die Info-Zeile fuer gelistete Elemente eingefuegt werden soll
        private bool _bAddMessageInfo = false;

        private IContainer components = null;
        private Button _buttonUpdate;
        private GroupBox _groupBoxSettings;
        private GroupBox _groupBoxNewGroup;
        private Label _label2;
        private Label _label1;
        private ComboBox _comboAddForHotkey;
        private ComboBox _comboAddRight;
        private RadioButton _radioUpdAddLikeGroup;
        private ComboBox _comboAddLikeGroup;
        private RadioButton _radioUpdAddExplizit;
        private RadioButton _radioUpdateRename;
        private ComboBox _comboNewGroup;
        private RadioButton _radioUpdateAddGroup;
        private RadioButton _radioUpdateDelete;
        private Label _labelUpdateText;
        private Button _buttonCloseDialog;

        //Konstruktor fuer die Info-Anzeige
        public VisuUserMgmtUpdateDialog(VisuUserManagementPage parent, bool bShow)
        {
            _parent = parent;

            // Starts true so that the first reported item writes the header line to the message
            // window exactly once.
            _bAddMessageInfo = true;
        }

        //Standardkonstruktor
        public VisuUserMgmtUpdateDialog(VisuUserManagementPage parent)
        {
            InitializeComponent();

            _parent = parent;
            // Assumed true until a scan finds an element or hotkey with at least one access-right
            // entry; the Search methods clear it.
            _bNoElementUsesAccessRights = true;

            _bAddMessageInfo = true;
            
            _GroupsNotUsedInElements.Clear();
            // Read-only scan that fills _GroupsNotUsedInElements with every group missing from at
            // least one element or hotkey that has rights.
            RunCheckofVisus(true, false, false, false, false);

            // No item has rights, so the user is told and the combo boxes stay unfilled. Callers
            // can test NoElementUsesAccessRights for this case.
            if (_bNoElementUsesAccessRights)
            {
                APEnvironment.MessageService.Information(Strings.Visu_UserMgmt_NoUpdatePossible, "VisualManagerEditor_Visu_UserMgmt_NoUpdatePossible");
                return;
            }
            UpdateDialog(false);
        }

        //Aktuallisierung der Dialogoberflaeche
        private void UpdateDialog(bool bUpdateGroupsNotUsedInElements)
        {
            //Entfernen aller Elemente aus den Anzeigelisten
            _comboAddLikeGroup.Items.Clear();
            _comboNewGroup.Items.Clear();

            //Alle Gruppen in eine Liste einlesen 
            IVisuGroup[] groups = _parent.GetUserMgmt(false).GetGroups().GetAll();
            
            //_GroupsNotUsedInElements-Liste muss immer auf den neusten Stand gebracht werden,
            //wenn die verfuegbaren Gruppen aufgelistet werden sollen
            if (bUpdateGroupsNotUsedInElements)
            {
                // Rebuilt from the objects as they are now, so after an add the candidate list
                // reflects the new entries.
                _GroupsNotUsedInElements.Clear();
                RunCheckofVisus(true, false, false, false, false);
            }

            //Zur Anzeigeliste alle Gruppen hinzufuegen, die auch verwendet werden 
            foreach (IVisuGroup group in groups)
            {
                // True when the group is listed in _GroupsNotUsedInElements, that is, missing on
                // at least one item with rights. Such a group goes to _comboNewGroup as a
                // candidate; every other group goes to _comboAddLikeGroup as a possible template.
                bool bAlreadyUsed = false;

                for (int i = 0; i < _GroupsNotUsedInElements.Count; i++)
                {
                    if (_GroupsNotUsedInElements[i] == group.Name)
                    {
                        bAlreadyUsed = true;
                        break;
                    }
                }

                if (!bAlreadyUsed)
                    _comboAddLikeGroup.Items.Add(group.Name.ToString());
                else
                    _comboNewGroup.Items.Add(group.Name.ToString());
            }

            //Wenn noch keine verwendeten Gruppen drin sind, dann kann nur die 
            //Option "Neue Gruppe explizit mit keinem Recht hinzufuegen" angewaehlt 
            //werden und "Neue Gruppe wie andere Gruppe hinzufuegen" ist ausgegraut
            if (_comboAddLikeGroup.Items.Count == 0)
                _radioUpdAddLikeGroup.Enabled = false;
            else
                _radioUpdAddLikeGroup.Enabled = true;

            // The add-mode radios sit in _groupBoxNewGroup and the action radios in
            // _groupBoxSettings. Windows Forms makes radio buttons exclusive only within one
            // container, so each set needs its own default.
            if (!_radioUpdAddExplizit.Checked && !_radioUpdAddLikeGroup.Checked)
                _radioUpdAddExplizit.Checked = true;

            // Rename is the default action.
            if (!_radioUpdateAddGroup.Checked && !_radioUpdateDelete.Checked && !_radioUpdateRename.Checked)
                _radioUpdateRename.Checked = true;

            // Setting SelectedIndex from code fires none of the handlers below, because they are
            // attached to DropDownClosed. These defaults therefore leave the checked radio buttons
            // as they are.
            if (_comboAddLikeGroup.Items.Count > 0)
                _comboAddLikeGroup.SelectedIndex = 0;
            // Index 2 maps to VisuAccessRightType.Full in AddGroup, and index 0 of
            // _comboAddForHotkey maps to IsOperable = true in AddGroupInHotkeys.
            _comboAddRight.SelectedIndex = 2;
            _comboAddForHotkey.SelectedIndex = 0;

            //Es existiert keine neue Gruppe
            if (_comboNewGroup.Items.Count == 0)
            {
                _radioUpdateAddGroup.Enabled = false;
                _radioUpdAddExplizit.Enabled = false;
                _radioUpdAddLikeGroup.Enabled = false;
                _comboAddForHotkey.Enabled = false;
                _comboAddLikeGroup.Enabled = false;
                _comboAddRight.Enabled = false;
                _comboNewGroup.Enabled = false;
                _groupBoxNewGroup.Enabled = false;
                _label1.Enabled = false;
                _label2.Enabled = false;

                // Adding needs a candidate group, so a checked add action falls back to delete.
                if (_radioUpdateAddGroup.Checked)
                    _radioUpdateDelete.Checked = true;
            }
            else
            {
                _comboNewGroup.SelectedIndex = 0;

                _radioUpdateAddGroup.Enabled = true;
                _radioUpdAddExplizit.Enabled = true;
                // The like-group option needs at least one template group.
                _radioUpdAddLikeGroup.Enabled = _comboAddLikeGroup.Items.Count > 0;
                _comboAddForHotkey.Enabled = true;
                _comboAddLikeGroup.Enabled = true;
                _comboAddRight.Enabled = true;
                _comboNewGroup.Enabled = true;
                _groupBoxNewGroup.Enabled = true;
                _label1.Enabled = true;
                _label2.Enabled = true;
            }
        }


        /// <summary>
        /// True after an action means no item was reported.
        /// </summary>
        public bool AddMessageInfo
        {
            get { return _bAddMessageInfo; }
        }

        public bool NoElementUsesAccessRights
        {
            get { return _bNoElementUsesAccessRights; }
        }



        //Buttonclick
        private void _buttonUpdate_Click(object sender, EventArgs e)
        {
            //Es koennen nur die Gruppen manipuliert werden, die sichtbar sind. Alle anderen bekommen einen
            //Zugriffsrecht von "Verborgen". Warnung ausgeben
            if (APEnvironment.MessageService.Prompt(Strings.Visu_UserMgmt_Update_Info,
                PELTELOR.ElreVia.Core.PromptChoice.OKCancel, PELTELOR.ElreVia.Core.PromptResult.OK, "VisualManagerEditor_Visu_UserMgmt_Update_Info_Prompt") == 
                PELTELOR.ElreVia.Core.PromptResult.OK)
            {
                // Set only after the prompt is confirmed; reset at the end of this block.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // Reset before each action. The first changed item writes the header and clears
                // the flag, so a flag still true afterwards means no item was changed.
                _bAddMessageInfo = true;

                //Neue Gruppe anlegen (hinzufuegen)
                if (_radioUpdateAddGroup.Checked)
                {
                    if (_comboNewGroup.Items.Count > 0)
                    {
                        //Wenn noch nicht alle Gruppen eine neue Gruppe erhalten haben, 
                        //dann darf nochmal ein Update-Check gelauft werden. Sonst ist 
                        //das Update, fuer eine neue Gruppe abgeschlossen. Es gibt bei jeder
                        //Ausfuehrung des Updates immer nur eine neue Gruppe oder gar keine
                        //und nur wenn noch eine weitere Gruppe fehlt, darf erneut ueber 
                        //alle Bedienelemente iteriert werden, um zu erfahren, ob noch eine
                        //Gruppe hinzugefuegt werden muss
                        RunCheckofVisus(false, false, false, false, true);
                        // Only the add action refreshes the combo boxes; rename and delete leave
                        // them as they are.
                        UpdateDialog(true);
                    }
                }
                //Alle nicht verwendeten Gruppen loeschen
                else if (_radioUpdateDelete.Checked)
                {
                    RunCheckofVisus(false, false, false, true, false);
                }
                //Alle Bedienelemente auf aktuellen Gruppennamen aktuallisieren
                else if (_radioUpdateRename.Checked)
                {
                    RunCheckofVisus(false, false, true, false, false);
                }

                //Nachricht ausgeben, wenn keine Bedienelemente geaendert wurden
                if (_bAddMessageInfo)
                {
                    AddDefaultMessage();
                }

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }




        /// <summary>
        /// Walks every object of the project and handles only visualizations and visual managers.
        /// The flags are tested in a fixed order. A scan (bGetAllNewGroups or
        /// bCheckElementsAndAddToMessageWindow) wins over rename/delete, which wins over add, so
        /// when several flags are set only the first matching one runs. Scans open objects with
        /// GetObjectToRead. Every other call opens them with GetObjectToModify and hands them back
        /// through SetObject.
        /// </summary>
        public void RunCheckofVisus(bool bGetAllNewGroups, bool bCheckElementsAndAddToMessageWindow, bool bRenameGroups, 
            bool bDeleteNotExistingGroups, bool bAddNewGroup)
        {
            //Iteriert ueber alle Objekte im aktuellen Projekt 
            Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(_parent.Editor.ProjectHandle);
            
            //Flag, das wenn true, die Visu ein Applikationsobject ist
            bool bApplication = false;

            foreach (Guid allObj in allObjects)
            {
                //Meta-Informtionen ueber das Objekt holen
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_parent.Editor.ProjectHandle, allObj);

                //Nur wenn ein Visualisierungsobjekt getroffen wird, wird weitergemacht
                if (typeof(IVisualObject4).IsAssignableFrom(stub.ObjectType))
                {
                    // Reset for each visualization. A visualization without a parent object is
                    // passed to every helper as a POU visualization, and the helper then applies
                    // CheckSettingsForPouVisus.
                    bApplication = false;

                    //Wenn es ein Applikationsobjekt ist, dann ist die ParentGuid leer
                    if (stub.ParentObjectGuid == Guid.Empty)
                        bApplication = true;

                    IMetaObject meta;
                    // Scans only read. Every other action opens the object for modification, and
                    // the object is then handed back with SetObject below.
                    if (bGetAllNewGroups || bCheckElementsAndAddToMessageWindow)
                        meta = APEnvironment.ObjectMgr.GetObjectToRead(_parent.Editor.ProjectHandle, stub.ObjectGuid);
                    else
                        meta = APEnvironment.ObjectMgr.GetObjectToModify(_parent.Editor.ProjectHandle, stub.ObjectGuid);

                    //Visualisierung holen
                    if (meta.Object is IVisualObject4)
                    {
                        IVisualObject4 visuObj = (IVisualObject4)meta.Object;

                        //Gesamte Liste der Bedienelemente holen
                        IVisualElemList allElements = visuObj.VisualElemList;

                        IHotkeysConfiguration hotkeys = visuObj.Hotkeys;
                        // AddMessageHotkey and AddCheckMessageHotkey read this field instead of
                        // taking a Guid parameter. It must be set before the helpers below run.
                        _HotkeyMessageGuid = visuObj.MetaObject.ObjectGuid;

                        bool bAreHotkeysConfigured = false;
                        // Hotkey helpers run only when at least one hotkey is configured.
                        if (hotkeys.ConfiguredHotkeys.Count > 0)
                            bAreHotkeysConfigured = true;

                        //1. Methode wird aufgerufen, wenn neue Gruppen hinzugefuegt werden sollen
                        //2. Methode listet Bedienelements auf, deren Zugriffsrechte nicht alle existierenden Gruppen aufweisen
                        if (bGetAllNewGroups || bCheckElementsAndAddToMessageWindow)
                        {
                            SearchForElementsWithLimitation(allElements, bGetAllNewGroups, 
                                bCheckElementsAndAddToMessageWindow, bApplication);
                            if (bAreHotkeysConfigured)
                                SearchForHotkeysWithLimitation(hotkeys, bGetAllNewGroups,
                                    bCheckElementsAndAddToMessageWindow, bApplication);
                        }
                        //3. Methode wird aufgerufen, wenn in den Zugriffsrechte der Bedienelemente die Gruppennamen 
                        //durch zugeordnete Gruppennamen von der Gruppenliste ersetzt werden soll.
                        //4. Methode wird aufgerufen, um alle Gruppennamen aus der Liste zu entfernen, die nicht in der aktuallen 
                        //Gruppenliste vorhanden sind
                        else if (bRenameGroups || bDeleteNotExistingGroups)
                        {
                            // For a POU visualization, both helpers evaluate
                            // CheckSettingsForPouVisus on their own.
                            bool bAreBDElementsChanged = RenameOrDeleteGroups(allElements, bRenameGroups,
                                bDeleteNotExistingGroups, bApplication);

                            bool bAreHotkeysChanged = false;
                            if (bAreHotkeysConfigured)
                                bAreHotkeysChanged = RenameOrDeleteGroupsInHotkeys(hotkeys, bRenameGroups,
                                    bDeleteNotExistingGroups, bApplication);

                            // One flag goes to SetObject: the object counts as changed if either
                            // the elements or the hotkeys report true.
                            if (bAreBDElementsChanged || bAreHotkeysChanged)
                                bAreBDElementsChanged = true;

                            // The helpers return whether the visualization may be updated, not
                            // whether an entry changed. This value is therefore true for every
                            // visualization the POU rules allow, even if nothing was altered.
                            APEnvironment.ObjectMgr.SetObject(meta, bAreBDElementsChanged);
                        }
                        //5. Methode wird aufgerufen, wenn neue Gruppen zu den Zugriffsrechte der Bedienelemente hinzugefuegt werden sollen
                        else if (bAddNewGroup)
                        {
                            bool bAreBDElementsChanged = AddGroup(allElements, bApplication);

                            bool bAreHotkeysChanged = false;
                            if (bAreHotkeysConfigured)
                                bAreHotkeysChanged = AddGroupInHotkeys(hotkeys, bApplication);

                            if (bAreBDElementsChanged || bAreHotkeysChanged)
                                bAreBDElementsChanged = true;

                            APEnvironment.ObjectMgr.SetObject(meta, bAreBDElementsChanged);
                        }
                    }
                }
                //------------Visu-Manager---------------------------------------
                else if (typeof(IVisualManagerObject2).IsAssignableFrom(stub.ObjectType))
                {
                    // A visual manager is never a POU visualization.
                    bApplication = false;
                    IMetaObject meta;
                    bool bSetFreeObject = false;
                    if (bGetAllNewGroups || bCheckElementsAndAddToMessageWindow)
                    {
                        meta = APEnvironment.ObjectMgr.GetObjectToRead(_parent.Editor.ProjectHandle, stub.ObjectGuid);
                    }
                    else
                    {
                        meta = APEnvironment.ObjectMgr.GetObjectToModify(_parent.Editor.ProjectHandle, stub.ObjectGuid);
                        // An object opened for modification must also be handed back when it has
                        // no hotkeys; false marks it unchanged.
                        bSetFreeObject = true;
                    }

                    if (meta.Object is IVisualManagerObject2)
                    {
                        IVisualManagerObject2 visuObj = (IVisualManagerObject2)meta.Object;

                        IHotkeysConfiguration hotkeys = visuObj.Hotkeys;
                        _HotkeyMessageGuid = visuObj.MetaObject.ObjectGuid;

                        if (hotkeys.ConfiguredHotkeys.Count == 0)
                        {
                            if (bSetFreeObject)
                                APEnvironment.ObjectMgr.SetObject(meta, false);
                        }
                        else
                        {
                            //1. Methode wird aufgerufen, wenn neue Gruppen hinzugefuegt werden sollen
                            //2. Methode listet Bedienelements auf, deren Zugriffsrechte nicht alle existierenden Gruppen aufweisen
                            if (bGetAllNewGroups || bCheckElementsAndAddToMessageWindow)
                            {
                                SearchForHotkeysWithLimitation(hotkeys, bGetAllNewGroups, 
                                    bCheckElementsAndAddToMessageWindow, bApplication);
                            }
                            //3. Methode wird aufgerufen, wenn in den Zugriffsrechte der Bedienelemente die Gruppennamen 
                            //durch zugeordnete Gruppennamen von der Gruppenliste ersetzt werden soll.
                            //4. Methode wird aufgerufen, um alle Gruppennamen aus der Liste zu entfernen, die nicht in der aktuallen 
                            //Gruppenliste vorhanden sind
                            else if (bRenameGroups || bDeleteNotExistingGroups)
                            {
                                bool bAreBDElementsChanged = RenameOrDeleteGroupsInHotkeys(hotkeys, bRenameGroups,
                                    bDeleteNotExistingGroups, bApplication);

                                APEnvironment.ObjectMgr.SetObject(meta, bAreBDElementsChanged);
                            }
                            //5. Methode wird aufgerufen, wenn neue Gruppen zu den Zugriffsrechte der Bedienelemente hinzugefuegt werden sollen
                            else if (bAddNewGroup)
                            {
                                bool bAreBDElementsChanged = false;
                                
                                bAreBDElementsChanged = AddGroupInHotkeys(hotkeys, bApplication);
                                
                                APEnvironment.ObjectMgr.SetObject(meta, bAreBDElementsChanged);
                            }
                        }
                    }
                }                
            }
        }

        //Fuegt einer jeden Bedienelemente, welche Gruppenrechte besitzen, je nach Einstellung entweder
        //die neue Gruppe wie eine andere Gruppe hinzu oder mit dem uebergebenen Zugriffsrecht.
        //Der Rueckgabewert ist false, wenn die Visu nicht aktualisiert werden darf
        private bool AddGroup(IVisualElemList visuElemsList, bool bPouVisu)
        {
            bool bUpdateThisVisu = true;
            bool bUseGroupListForPouVisu = false;
            if (bPouVisu)
                bUpdateThisVisu = CheckSettingsForPouVisus(out bUseGroupListForPouVisu);

            // POU visualizations that follow the option group list never get a new group, yet the
            // method still returns true for them.
            if (bUpdateThisVisu && !bUseGroupListForPouVisu)
            {
                //Gruppenliste vom Zielgerät holen 
                IVisuGroupList groupList = _parent.GetUserMgmt(false).GetGroups();
                IVisuAccessRightInfo accessRightInfo = APEnvironment.CreateVisuAccessRightInfo();

                // SelectedItem is set only when _comboNewGroup has items. The click handler
                // reaches this path only in that case.
                accessRightInfo.GroupName = _comboNewGroup.SelectedItem.ToString();

                //Zur Sicherheit Test, ob die Gruppe existiert
                IVisuGroup group = groupList[accessRightInfo.GroupName];
                // The group may have been removed from the user management since the dialog was
                // filled. In that case nothing is added and false is returned.
                if (group == null)
                    return false;
                accessRightInfo.GroupId = groupList[accessRightInfo.GroupName].Id;

                bool bAddLikeGroup = false;

                //Zur neuen Gruppe die Zugriffsrechte explizit hinzufuegen
                if (_radioUpdAddLikeGroup.Checked)
                {
                    bAddLikeGroup = true;
                }
                else if (_radioUpdAddExplizit.Checked)
                {
                    // Index 0 maps to Invisible, 1 to Normal, 2 to Full. Any other index leaves
                    // the AccessRight the factory set.
                    if (_comboAddRight.SelectedIndex == 0)
                        accessRightInfo.AccessRight = VisuAccessRightType.Invisible;
                    else if (_comboAddRight.SelectedIndex == 1)
                        accessRightInfo.AccessRight = VisuAccessRightType.Normal;
                    else if (_comboAddRight.SelectedIndex == 2)
                        accessRightInfo.AccessRight = VisuAccessRightType.Full;
                }

                int insertIndex = -1;

                //Alle Bedienelemente mit Zugriffsrechten bekommen die neue Gruppe
                for (int i = 0, count = visuElemsList.Count; i < count; i++)
                {
                    IVisualElem15 visuElem = (IVisualElem15)visuElemsList[i];

                    // Elements without any entry are skipped, so they stay without entries. This
                    // existence test matches by group name, while the scan that fills the
                    // candidate list matches by group id.
                    if ((visuElem.UserMgmtAccesRights.Count > 0) && !(CheckIfGroupDoesAlreadyExists(accessRightInfo.GroupName, visuElem.UserMgmtAccesRights)))
                    {
                        //Wird das Index bestimmt, ab wo die neue Gruppe den Bedienelement hinzugefuegt wird
                        insertIndex = GetInsertIndexforNewGroup(groupList, visuElem.UserMgmtAccesRights);

                        //Bei "wie andere Gruppe" wird das Zugriffsrecht der ausgewaehlten Gruppe uebernommen
                        if (bAddLikeGroup) 
                            accessRightInfo.AccessRight = GetRightforNewGroup(_comboAddLikeGroup.SelectedItem.ToString(), visuElem.UserMgmtAccesRights);

                        // With the like-group option, the right was just copied from the
                        // template's entry. When the element has no entry for the template group,
                        // the new group gets Invisible.
                        IVisuAccessRightInfo newAccessRightInfo = APEnvironment.CreateVisuAccessRightInfo();
                        newAccessRightInfo.GroupName = accessRightInfo.GroupName;
                        newAccessRightInfo.GroupId = accessRightInfo.GroupId;
                        newAccessRightInfo.AccessRight = accessRightInfo.AccessRight;
                        visuElem.UserMgmtAccesRights.Insert(insertIndex, newAccessRightInfo);

                        AddMessage(visuElem);
                    }
                }
            }

            return bUpdateThisVisu;
        }

        /// <summary>
        /// Hotkey counterpart of AddGroup, with the same return rule. Index 0 of _comboAddForHotkey
        /// gives IsOperable true; any other index gives false. With the like-group option, the
        /// template's IsOperable is copied, or false when the template is missing.
        /// </summary>
        private bool AddGroupInHotkeys(IHotkeysConfiguration hotkeys, bool bPouVisu)
        {
            bool bUpdateThisVisu = true;
            bool bUseGroupListForPouVisu = false;
            if (bPouVisu)
                bUpdateThisVisu = CheckSettingsForPouVisus(out bUseGroupListForPouVisu);

            if (bUpdateThisVisu && !bUseGroupListForPouVisu)
            {
                //Gruppenliste vom Zielgerät holen 
                IVisuGroupList groupList = _parent.GetUserMgmt(false).GetGroups();
                IVisuAccessRightHotkeyInfo accessRightInfo = APEnvironment.CreateVisuAccessRightHotkeyInfo();

                accessRightInfo.GroupName = _comboNewGroup.SelectedItem.ToString();

                //Zur Sicherheit Test, ob die Gruppe existiert
                IVisuGroup group = groupList[accessRightInfo.GroupName];
                if (group == null)
                    return false;
                accessRightInfo.GroupId = groupList[accessRightInfo.GroupName].Id;

                bool bAddLikeGroup = false;

                //Zur neuen Gruppe die Zugriffsrechte explizit hinzufuegen
                if (_radioUpdAddLikeGroup.Checked)
                {
                    bAddLikeGroup = true;
                }

                else if (_radioUpdAddExplizit.Checked)
                {
                    if (_comboAddForHotkey.SelectedIndex == 0)
                        accessRightInfo.IsOperable = true;
                    else
                        accessRightInfo.IsOperable = false;
                }

                int insertIndex = -1;

                //Alle Hotkeys mit Zugriffsrechten bekommen die neue Gruppe
                foreach (IHotkeyInput hotkey in hotkeys.ConfiguredHotkeys)
                {
                    if (hotkey is IHotkeyInput2)
                    {
                        IHotkeyInput2 hotkeyEx = hotkey as IHotkeyInput2;
                        // Hotkeys without an IHotkeyInput2 list, or with an empty one, are left
                        // without entries.
                        if (hotkeyEx.AccessRights != null && hotkeyEx.AccessRights.Count > 0 && !(CheckIfGroupDoesAlreadyExistsHotkeys(accessRightInfo.GroupName, hotkeyEx.AccessRights)))
                        {
                            //Wird das Index bestimmt, ab wo die neue Gruppe den Bedienelement hinzugefuegt wird
                            insertIndex = GetInsertIndexforNewGroupHotkey(groupList, hotkeyEx.AccessRights);

                            //Bei "wie andere Gruppe" wird das Zugriffsrecht der ausgewaehlten Gruppe uebernommen
                            if (bAddLikeGroup)
                                accessRightInfo.IsOperable = GetRightforNewGroupHotkey(_comboAddLikeGroup.SelectedItem.ToString(), hotkeyEx.AccessRights);

                            IVisuAccessRightHotkeyInfo newAccessRightInfo = APEnvironment.CreateVisuAccessRightHotkeyInfo();
                            newAccessRightInfo.GroupName = accessRightInfo.GroupName;
                            newAccessRightInfo.GroupId = accessRightInfo.GroupId;
                            newAccessRightInfo.IsOperable = accessRightInfo.IsOperable;
                            hotkeyEx.AccessRights.Insert(insertIndex, newAccessRightInfo);

                            AddMessageHotkey(hotkeyEx);
                        }
                    }
                }
            }

            return bUpdateThisVisu;
        }

        //Ueberprueft, ob die ausgewaehlte Gruppe bereits als Zugriffsrecht vorliegt
        bool CheckIfGroupDoesAlreadyExists(string GroupName, ArrayList UserMgmtAccesRights)
        {
            bool bGroupAlreadyExists = false;
            foreach (IVisuAccessRightInfo accessRight in UserMgmtAccesRights)
            {
                if (accessRight.GroupName == GroupName)
                    return true;
            }

            return bGroupAlreadyExists;
        }

        /// <summary>
        /// Matches by group name, like CheckIfGroupDoesAlreadyExists.
        /// </summary>
        bool CheckIfGroupDoesAlreadyExistsHotkeys(string GroupName, List<IVisuAccessRightHotkeyInfo> hotkeyrights)
        {
            bool bGroupAlreadyExists = false;

            foreach (IVisuAccessRightHotkeyInfo hotkeyright in hotkeyrights)
            {
                if (hotkeyright.GroupName == GroupName)
                    return true;
            }

            return bGroupAlreadyExists;
        }

        //Ermittelt wo die neue Gruppe in die Zugriffsrechteliste eingefuegt werden soll
        private int GetInsertIndexforNewGroup(IVisuGroupList groupList, ArrayList UserMgmtAccesRight)
        {
            // Counts the element's entries whose group comes before the new group in groupList, so
            // the new entry follows group-list order. Example: groupList A, B, C, D, new group C,
            // element entries A, D. Only A precedes C and is present, so the index is 1, giving A,
            // C, D. Entries are matched by name.
            int insertIndex = 0;
            string newGroupName = _comboNewGroup.SelectedItem.ToString();

            //Iteriert so lange ueber die Gruppenliste bis die neue Gruppe gefunden bzw. keine Gruppe mehr 
            //vorhanden sind. Erhoeht dabei das Insert-Index, wenn die aktuelle Gruppe in den Zugriffsrechten 
            //des Bedienelements enthalten ist
            foreach (IVisuGroup group in groupList)
            {
                // Stops at the new group. If the new group is not in groupList, every group is
                // counted.
                if (group.Name.Equals(newGroupName))
                    break;

                foreach (IVisuAccessRightInfo accessRight in UserMgmtAccesRight)
                {
                    if (accessRight.GroupName == group.Name)
                    {
                        insertIndex++;
                        break;
                    }
                }
            }

            //Aendern des Insert-Index, wenn es groesser ist, als es das Ende der Listenelemente ist
            if (insertIndex > UserMgmtAccesRight.Count)
                insertIndex = (UserMgmtAccesRight.Count) - 1;

            return insertIndex;
        }

        /// <summary>
        /// Same ordering rule as GetInsertIndexforNewGroup, applied to a hotkey's list.
        /// </summary>
        private int GetInsertIndexforNewGroupHotkey(IVisuGroupList groupList, List<IVisuAccessRightHotkeyInfo> hotkeyrights)
        {
            int insertIndex = 0;
            string newGroupName = _comboNewGroup.SelectedItem.ToString();

            //Iteriert so lange ueber die Gruppenliste bis die neue Gruppe gefunden bzw. keine Gruppe mehr 
            //vorhanden sind. Erhoeht dabei das Insert-Index, wenn die aktuelle Gruppe in den Zugriffsrechten 
            //des Bedienelements enthalten ist
            foreach (IVisuGroup group in groupList)
            {
                if (group.Name.Equals(newGroupName))
                    break;

                foreach (IVisuAccessRightHotkeyInfo hotkeyright in hotkeyrights)
                {
                    if (hotkeyright.GroupName == group.Name)
                    {
                        insertIndex++;
                        break;
                    }
                }
            }

            //Aendern des Insert-Index, wenn es groesser ist, als es das Ende der Listenelemente ist
            if (insertIndex > hotkeyrights.Count)
                insertIndex = (hotkeyrights.Count) - 1;

            return insertIndex;
        }

        //Ermittelt das Zugriffsrecht der Gruppe, von der kopiert werden soll,
        //sonst das Standardzugriffsrecht
        private VisuAccessRightType GetRightforNewGroup(string GroupToCopyFrom, ArrayList UserMgmtAccesRights)
        {
            // Default when the template group has no entry on this element.
            VisuAccessRightType visuAccessRightType = VisuAccessRightType.Invisible;

            foreach (IVisuAccessRightInfo accessRight in UserMgmtAccesRights)
            {
                if (accessRight.GroupName == GroupToCopyFrom)
                {
                    visuAccessRightType = accessRight.AccessRight;
                    break;
                }
            }

            return visuAccessRightType;
        }

        private bool GetRightforNewGroupHotkey(string GroupToCopyFrom, List<IVisuAccessRightHotkeyInfo> hotkeyrights)
        {
            // Default when the template group has no entry on this hotkey: not operable.
            bool bIsOperable = false;

            foreach (IVisuAccessRightHotkeyInfo hotkeyright in hotkeyrights)
            {
                if (hotkeyright.GroupName == GroupToCopyFrom)
                {
                    bIsOperable = hotkeyright.IsOperable;
                    break;
                }
            }

            return bIsOperable;
        }

        //Replaces group names, or deletes arraylist entry, if there is no group under with this group id
        private bool RenameOrDeleteGroups(IVisualElemList visuElemsList, bool bRenameGroups, bool bDeleteNotExistingGroups, bool bPouVisu)
        {
            bool bUpdateThisVisu = true;
            bool bUseGroupListForPouVisu = false;
            if (bPouVisu)
                bUpdateThisVisu = CheckSettingsForPouVisus(out bUseGroupListForPouVisu);

            if (bUpdateThisVisu && !bUseGroupListForPouVisu)
            {
                //Gruppenliste vom Zielgerät holen
                IVisuGroupList groupList = _parent.GetUserMgmt(false).GetGroups();

                int nElemCount = visuElemsList.Count;

                for (int i = 0; i < nElemCount; i++)
                {
                    IVisualElem15 visuElem = (IVisualElem15)visuElemsList[i];

                    //Nur Bedienelemente mit Zugriffsrechten bearbeiten
                    if (visuElem.UserMgmtAccesRights.Count > 0)
                    {
                        //Alte Lsite so umbenennen in neue Liste
                        if (bRenameGroups)
                        {
                            bool bChanged = false;
                            foreach(IVisuAccessRightInfo accRitem in visuElem.UserMgmtAccesRights)
                            {
                                string accRGroupName = accRitem.GroupName;

                                //Neuer Gruppenname holen
                                string newGroupName = string.Empty;
                                // Looked up by id. An entry whose id is unknown keeps its old
                                // name; the delete action is what removes such entries.
                                IVisuGroup currentGroup = groupList[accRitem.GroupId];
                                if (currentGroup != null)
                                {
                                    newGroupName = currentGroup.Name;

                                    //Abgleich der Gruppennamen (Accessrightinfo speichert den Groupname und groupid direkt mit)
                                    // und der Groupname in der Visuliste wurde geaendert, dann Gruppenname in der Accessrightinfo wird geaendert
                                    if (accRGroupName != newGroupName)
                                    {
                                        bChanged = true;
                                        accRitem.GroupName = newGroupName;
                                    }
                                }

                            }

                            if(bChanged)
                                AddMessage(visuElem);
                        }
                        //Nicht mehr vorhandese Gruppennamen loeschen
                        else if (bDeleteNotExistingGroups)
                        {
                            //Kopieren der Rechte-Liste, um richtig mit "Remove" loeschen zu koennen
                            ArrayList accessRigths = (ArrayList)visuElem.UserMgmtAccesRights.Clone();

                            bool bChanged = false;
                            // Removing from an ArrayList while enumerating it makes the enumerator
                            // throw. The loop therefore walks the clone and removes from the
                            // original list.
                            foreach (IVisuAccessRightInfo accessRight in accessRigths)
                            {
                                int groupId = accessRight.GroupId;
                                int definedGroupId = -1;

                                // The entry is removed when the lookup by its id finds no group
                                // (definedGroupId stays -1) or finds one whose Id differs.
                                IVisuGroup cGroup = groupList[accessRight.GroupId];
                                if (cGroup != null)
                                {
                                    definedGroupId = cGroup.Id;
                                }
                                
                                //Die Gruppen-ID aus den Zugriffsrechten muessen mit der Gruppenliste verglichen werden
                                if (groupId != definedGroupId)
                                {
                                    visuElem.UserMgmtAccesRights.Remove(accessRight);
                                    bChanged = true;
                                }
                            }

                            if(bChanged)
                                AddMessage(visuElem);
                        }
                    }
                }
            }
            //Wenn die Gruppenliste aus den Optionen fuer die POU-Visu verwendet wird...
            else if (bUpdateThisVisu)
            {
                //...die POU-Visu darf dann maximal gelöscht werden
                if (bUseGroupListForPouVisu)
                {
                    // Rename is not done for visualizations that follow the option list; false is
                    // returned and nothing changes.
                    if (bRenameGroups)
                        return false;

                    //Liste holen vom POU-Generator
                    string accGrpList = OptionsHelper.POULibUserMgmtUsageSpecify;

                    // An empty or null option text removes nothing and returns false.
                    if(accGrpList == string.Empty || accGrpList == null)
                        return false;

                    int nElemCount = visuElemsList.Count;

                    for (int i = 0; i < nElemCount; i++)
                    {
                        IVisualElem15 visuElem = (IVisualElem15)visuElemsList[i];

                        //Nur Bedienelemente mit Zugriffsrechten bearbeiten
                        if (visuElem.UserMgmtAccesRights.Count > 0)
                        {
                            //Nicht mehr vorhandese Gruppennamen loeschen
                            if (bDeleteNotExistingGroups)
                            {
                                //Kopieren der Rechte-Liste, um richtig mit "Remove" loeschen zu koennen
                                ArrayList accessRigths = (ArrayList)visuElem.UserMgmtAccesRights.Clone();

                                bool bChanged = false;
                                foreach (IVisuAccessRightInfo accessRight in accessRigths)
                                {
                                    // string.Contains matches substrings, so an entry stays if its
                                    // name appears anywhere in the option text. For example, a
                                    // group "Op" stays when the text holds "Operator".
                                    string accRVisuGroup = accessRight.GroupName;
                                    //Gruppennamen, die nicht in der Liste stehen, werden geloescht
                                    if (!accGrpList.Contains(accRVisuGroup))
                                    {
                                        visuElem.UserMgmtAccesRights.Remove(accessRight);
                                        bChanged = true;
                                    }
                                }

                                if(bChanged)
                                    AddMessage(visuElem);
                            }
                        }
                    }
                }
            }

            // True whenever the POU rules allow this visualization, whether or not an entry
            // changed.
            return bUpdateThisVisu;
        }

        /// <summary>
        /// Hotkey counterpart of RenameOrDeleteGroups, with the same POU rules and return value.
        /// </summary>
        private bool RenameOrDeleteGroupsInHotkeys(IHotkeysConfiguration hotkeys, bool bRenameGroups, bool bDeleteNotExistingGroups, bool bPouVisu)
        {
            bool bUpdateThisVisu = true;
            bool bUseGroupListForPouVisu = false;
            if (bPouVisu)
                bUpdateThisVisu = CheckSettingsForPouVisus(out bUseGroupListForPouVisu);

            if (bUpdateThisVisu && !bUseGroupListForPouVisu)
            {
                //Gruppenliste vom Zielgerät holen
                IVisuGroupList groupList = _parent.GetUserMgmt(false).GetGroups();

                foreach (IHotkeyInput hotkey in hotkeys.ConfiguredHotkeys)
                {
                    if (hotkey is IHotkeyInput2)
                    {
                        IHotkeyInput2 hotkeyEx = hotkey as IHotkeyInput2;
                        if (hotkeyEx.AccessRights != null && hotkeyEx.AccessRights.Count>0)
                        {
                           
                            //Alte Lsite so umbenennen in neue Liste
                            if (bRenameGroups)
                            {
                                bool bChanged = false;
                                foreach (IVisuAccessRightHotkeyInfo accRitem in hotkeyEx.AccessRights)
                                {
                                    string accRGroupName = accRitem.GroupName;

                                    //Neuer Gruppenname holen
                                    string newGroupName = string.Empty;
                                    IVisuGroup currentGroup = groupList[accRitem.GroupId];
                                    if (currentGroup != null)
                                    {
                                        newGroupName = currentGroup.Name;

                                        //Abgleich der Gruppennamen (Accessrightinfo speichert den Groupname und groupid direkt mit)
                                        // und der Groupname in der Visuliste wurde geaendert, dann Gruppenname in der Accessrightinfo wird geaendert
                                        if (accRGroupName != newGroupName)
                                        {
                                            bChanged = true;
                                            accRitem.GroupName = newGroupName;
                                        }
                                    }

                                }

                                if (bChanged)
                                    AddMessageHotkey(hotkeyEx);
                            }
                            //Nicht mehr vorhandese Gruppennamen loeschen
                            else if (bDeleteNotExistingGroups)
                            {
                                //Kopieren der Rechte-Liste, um richtig mit "Remove" loeschen zu koennen
                                IVisuAccessRightHotkeyInfo[] accessRigthsArray = new IVisuAccessRightHotkeyInfo[hotkeyEx.AccessRights.Count];
                                // Copied into an array for the same reason: the loop below removes
                                // from AccessRights.
                                hotkeyEx.AccessRights.CopyTo(accessRigthsArray);

                                bool bChanged = false;
                                foreach (IVisuAccessRightHotkeyInfo accessRight in accessRigthsArray)
                                {
                                    int groupId = accessRight.GroupId;
                                    int definedGroupId = -1;

                                    IVisuGroup cGroup = groupList[accessRight.GroupId];
                                    if (cGroup != null)
                                    {
                                        definedGroupId = cGroup.Id;
                                    }

                                    //Die Gruppen-ID aus den Zugriffsrechte muessen mit der Gruppenliste verglichen werden
                                    if (groupId != definedGroupId)
                                    {
                                        hotkeyEx.AccessRights.Remove(accessRight);
                                        bChanged = true;
                                    }
                                }

                                if (bChanged)
                                    AddMessageHotkey(hotkeyEx);
                            }
                        }
                    }
                }
            }
            //Wenn die Gruppenliste aus den Optionen fuer die POU-Visu verwendet wird...
            else if (bUpdateThisVisu)
            {
                //...die POU-Visu darf dann maximal gelöscht werden
                if (bUseGroupListForPouVisu)
                {
                    if (bRenameGroups)
                        return false;

                    //Liste holen vom POU-Generator
                    string accGrpList = OptionsHelper.POULibUserMgmtUsageSpecify;

                    if (accGrpList == string.Empty || accGrpList == null)
                        return false;

                    foreach (IHotkeyInput hotkey in hotkeys.ConfiguredHotkeys)
                    {
                        if (hotkey is IHotkeyInput2)
                        {
                            IHotkeyInput2 hotkeyEx = hotkey as IHotkeyInput2;
                            if (hotkeyEx.AccessRights != null && hotkeyEx.AccessRights.Count > 0)
                            {

                                //Nicht mehr vorhandese Gruppennamen loeschen
                                if (bDeleteNotExistingGroups)
                                {
                                    //Kopieren der Rechte-Liste, um richtig mit "Remove" loeschen zu koennen
                                    IVisuAccessRightHotkeyInfo[] accessRigthsArray = new IVisuAccessRightHotkeyInfo[hotkeyEx.AccessRights.Count];
                                    hotkeyEx.AccessRights.CopyTo(accessRigthsArray);

                                    bool bChanged = false;
                                    foreach (IVisuAccessRightHotkeyInfo accessRight in accessRigthsArray)
                                    {
                                        string accRVisuGroup = accessRight.GroupName;
                                        //Gruppennamen, die nicht in der Liste stehen, werden geloescht
                                        if (!accGrpList.Contains(accRVisuGroup))
                                        {
                                            hotkeyEx.AccessRights.Remove(accessRight);
                                            bChanged = true;
                                        }
                                    }

                                    if (bChanged)
                                        AddMessageHotkey(hotkeyEx);
                                }
                            }
                        }
                    }
                }
            }

            return bUpdateThisVisu;
        }


        //Entscheidet, ob die Visu in einer POU aktualisiert werden darf.
        //bUseGroupListForPouVisu = true: die Gruppenliste aus den Optionen wird verwendet
        private bool CheckSettingsForPouVisus(out bool bUseGroupListForPouVisu)
        {
            // Result by option. None: no update. Specify: update against the option group list.
            // Automatic: if the configured manager exists, update with the project groups, but
            // only when it belongs to the same application as the edited manager; otherwise fall
            // back to the option list. Any other value yields false.
            bool bUpdateThisVisu = false;
            bUseGroupListForPouVisu = false;
            switch (OptionsHelper.POULibUserMgmtUsage)
            {

                case POULibUserMgmtUsage.None:
                    bUpdateThisVisu = false;
                    break;

                //Visu darf geaendert werden, wenn es der der aktuellen Application zugeordnet ist
                case POULibUserMgmtUsage.Automatic:
                    {
                        Guid nGuidVisuMgmtObject = OptionsHelper.POULibUserMgmtManagerGuid;
                        if (nGuidVisuMgmtObject != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(_parent.Editor.ProjectHandle, nGuidVisuMgmtObject))
                        {
                            IVisualManagerObject5 checkVisuManagerObj = (IVisualManagerObject5)APEnvironment.ObjectMgr.GetObjectToRead(_parent.Editor.ProjectHandle, nGuidVisuMgmtObject).Object;
                            IVisualManagerObject5 editorManagerObj = _parent.GetVisualManagerObject5(false);
                            Guid checkVisuManGuidParent = Utilities.GetApplicationGuid(_parent.Editor.ProjectHandle, checkVisuManagerObj.MetaObject.ObjectGuid);
                            Guid editorManagerGuidParent = Utilities.GetApplicationGuid(_parent.Editor.ProjectHandle, editorManagerObj.MetaObject.ObjectGuid);
                            // Comparing the application Guids keeps POU visualizations of another
                            // application out of this update.
                            if (checkVisuManGuidParent == editorManagerGuidParent)
                            {
                                bUpdateThisVisu = true;
                            }
                            else
                            {
                                bUpdateThisVisu = false;
                            }
                        }
                        else
                        {
                            // No manager is configured, or it no longer exists, so the option
                            // group list is used.
                            bUpdateThisVisu = true;
                            bUseGroupListForPouVisu = true;
                        }
                        break;
                    }

                //Visu darf mit geaendert werden (unabhaengig vom VisuManagerObject)
                case POULibUserMgmtUsage.Specify:
                    bUpdateThisVisu = true;
                    bUseGroupListForPouVisu = true;
                    break;
            }
            return bUpdateThisVisu;
        }

        //Find and listview, all elements, which doesn't have all available groups in his access right list
        private void SearchForElementsWithLimitation(IVisualElemList visuElemsList, bool bGetAllNewGroups, 
            bool bCheckElementsAndAddToMessageWindow, bool bPouVisu)
        {
            // Collects, by group id, every project group missing on an element that has rights.
            // When bCheckElementsAndAddToMessageWindow is set, every element with rights is
            // listed, not only those that lack a group.
            bool bUseGroupListForPouVisu = false;
            bool bListing = true;
            bool bFoundGroup = false;

            IVisuGroup[] groups = _parent.GetUserMgmt(false).GetGroups().GetAll();

            if (bPouVisu)
                bListing = CheckSettingsForPouVisus(out bUseGroupListForPouVisu);

            // A POU visualization that the options exclude is neither scanned nor listed.
            if (bListing)
            {
                //Iterationen ueber die Anzal in Visuelem-Objekt enthalteten Bedienelemente
                for (int i = 0, count = visuElemsList.Count; i < count; i++)
                {
                    IVisualElem14 visuElem = (IVisualElem14)visuElemsList[i];

                    //Nur Bedienelemente, die Zugriffsrechte festgelegt haben
                    if (visuElem.UserMgmtAccesRights.Count > 0)
                    {
                        // Cleared even for POU visualizations on the option list, although they
                        // add no groups below.
                        _bNoElementUsesAccessRights = false;

                        if (!bUseGroupListForPouVisu)
                        {
                            //Hier werden die Gruppennamen auf Existenz untersucht
                            foreach (IVisuGroup group in groups)
                            {
                                bFoundGroup = false;
                                foreach (IVisuAccessRightInfo accessRight in visuElem.UserMgmtAccesRights)
                                {
                                    //Wenn Zugriffsrecht mit der Gruppen-Id in der Gruppenliste gefunden wurde...
                                    if (accessRight.GroupId == group.Id)
                                    {
                                        bFoundGroup = true;

                                        break;
                                    }
                                }

                                //wenn zu einer existierenden Gruppe das Zugriffrecht-Element nicht gefunden wurde, dann Element in die Liste aufnehmen
                                if (!bFoundGroup)
                                {
                                    // Each name is kept once.
                                    if (!_GroupsNotUsedInElements.Contains(group.Name))
                                        _GroupsNotUsedInElements.Add(group.Name);
                                }
                            }
                        }

                        //Hinzufuegen der Messageinfo im Ausgabefenster
                        if (bCheckElementsAndAddToMessageWindow)
                        {
                            AddCheckMessage(visuElem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hotkey counterpart of SearchForElementsWithLimitation. Only IHotkeyInput2 entries with a
        /// non-null, non-empty list count.
        /// </summary>
        private void SearchForHotkeysWithLimitation(IHotkeysConfiguration hotkeys, bool bGetAllNewGroups, bool bCheckElementsAndAddToMessageWindow, bool bPouVisu)
        {
            bool bUseGroupListForPouVisu = false;
            bool bListing = true;
            bool bFoundGroup = false;

            IVisuGroup[] groups = _parent.GetUserMgmt(false).GetGroups().GetAll();

            if (bPouVisu)
                bListing = CheckSettingsForPouVisus(out bUseGroupListForPouVisu);
            
            if (bListing)
            {
                //Iterationen ueber alle konfigurierten Hotkeys
                foreach (IHotkeyInput hotkey in hotkeys.ConfiguredHotkeys)
                {
                    if (hotkey is IHotkeyInput2)
                    {
                        IHotkeyInput2 hotkeyEx = hotkey as IHotkeyInput2;

                        //Nur Hotkeys, die Zugriffsrechte festgelegt haben
                        if (hotkeyEx.AccessRights != null && hotkeyEx.AccessRights.Count > 0)
                        {
                            _bNoElementUsesAccessRights = false;

                            if (!bUseGroupListForPouVisu)
                            {
                                //Hier werden die Gruppennamen auf Existenz untersucht
                                foreach (IVisuGroup group in groups)
                                {
                                    bFoundGroup = false;
                                    foreach (IVisuAccessRightHotkeyInfo accessRight in hotkeyEx.AccessRights)
                                    {
                                        //Wenn Zugriffsrecht mit der Gruppen-Id in der Gruppenliste gefunden wurde...
                                        if (accessRight.GroupId == group.Id)
                                        {
                                            bFoundGroup = true;

                                            break;
                                        }
                                    }

                                    //wenn zu einer existierenden Gruppe das Zugriffrecht-Element nicht gefunden wurde, dann Element in die Liste aufnehmen
                                    if (!bFoundGroup)
                                    {
                                        if (!_GroupsNotUsedInElements.Contains(group.Name))
                                            _GroupsNotUsedInElements.Add(group.Name);
                                    }
                                }
                            }

                            //Hinzufuegen der Messageinfo im Ausgabefenster
                            if (bCheckElementsAndAddToMessageWindow)
                            {
                                AddCheckMessageHotkey(hotkeyEx);
                            }
                        }
                    }
                }
            }
        }

        //Hinzufuegen der Messages im Ausgabefenster
        private void AddCheckMessage(IVisualElem14 visuElem)
        {
            IVisualSourcePosition7 cpos = APEnvironment.CreateVisualSourcePosition();
            // The element number is set from Id narrowed to short, which keeps only the low 16
            // bits. For example, an Id of 70000 becomes 4464.
            long pos = 0;
            //Hmi-Id setzen
            cpos.SetElementNumber((short)visuElem.Id);
            //Position holen
            pos = cpos.Position;

            // Scan header, written only before the first listed item of a run.
            if (_bAddMessageInfo)
            {
                APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, 
                    new VisualMessage(Guid.Empty, _parent.Editor.ProjectHandle, 
                    Strings.Visu_UserMgmt_Update_Check, Severity.Information));
                _bAddMessageInfo = false;
            }

            string strElementType = FindTranslatedElementType(visuElem);
            string strErrorText = string.Format(Strings.Visu_UserMgmt_Update_LimitedElems, strElementType);
            
            // Element messages carry the owning object's Guid and the element position. Hotkey
            // messages use _HotkeyMessageGuid instead.
            APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, 
                new VisualMessage(visuElem.OwningObjectGuid, _parent.Editor.ProjectHandle, 
                strErrorText, Severity.Text, pos));
        }

        private void AddCheckMessageHotkey(IHotkeyInput2 hotkey)
        {
            IVisualSourcePosition7 cpos = APEnvironment.CreateVisualSourcePosition();
            long pos = 0;
            // Marks the position as a hotkey position whose value is the hotkey Id; pos is read
            // back after the flags are set.
            cpos.HotkeyPosition = true;
            cpos.IsHotkeyActionPosition = true;
            cpos.IsHotkeyKeyPosition = true;
            cpos.Position = hotkey.Id;
            pos = cpos.Position;

            if (_bAddMessageInfo)
            {
                APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(Guid.Empty, 
                    _parent.Editor.ProjectHandle, Strings.Visu_UserMgmt_Update_Check , Severity.Information));
                _bAddMessageInfo = false;
            }

            // Hotkeys are named in the message by their canonical key name.
            string strErrorText = string.Format(Strings.Visu_UserMgmt_Update_LimitedHotkeys, hotkey.Hotkey.CanonicalKeyName);

            APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(_HotkeyMessageGuid, 
                _parent.Editor.ProjectHandle, strErrorText, Severity.Text, pos));
        }

        //Sucht den verstaendlichen Umgangsnamen des Bedienelements, welches im Ausgabefansder angezeigt werden soll
        string FindTranslatedElementType(IVisualElem elem)
        {
            // Falls back to elem.ElementName when the type is not installed or when no sub-element
            // type matches the member value.
            IVisualElementIdentification visuElemIdent = APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName);

            if (visuElemIdent != null)
            {
                //Hier wird fuer der Multiswitch der umgangsbegriff gesucht
                if (visuElemIdent.SubElementTypes.Length > 0)
                {
                    // For types with sub-element types, the member named by SubElementMember
                    // selects the type. Its value is compared as a string, and the matching index
                    // picks the localized name.
                    string subelememtTypElemMember = visuElemIdent.SubElementMember;
                    IVisualElemMember memb = elem.GetVisualElemMember(subelememtTypElemMember);
                    for (int i = 0; i < visuElemIdent.SubElementTypes.Length; i++)
                    {
                        string subelemtType = visuElemIdent.SubElementTypes[i];
                        if (memb != null)
                        {
                            if (subelemtType == memb.Value.ToString())
                            {
                                return ElementTranslationHelper.GetLocalizedSubElementName(visuElemIdent, i);
                            }
                        }
                    }
                }
                else
                {
                    return ElementTranslationHelper.GetLocalizedElementName(visuElemIdent);
                }
            }

            return elem.ElementName;
        }

        //Hinzufuegen der Message im Ausgabefenster
        private void AddMessage(IVisualElem14 visuElem)
        {
            IVisualSourcePosition7 cpos = APEnvironment.CreateVisualSourcePosition();
            long pos = 0;
            //Hmi-Id setzen
            cpos.SetElementNumber((short)visuElem.Id);
            //Position holen
            pos = cpos.Position;

            // Same header text as AddDefaultMessage, so each action prints it once whether or not
            // anything changed.
            if (_bAddMessageInfo)
            {
                APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(Guid.Empty, 
                    _parent.Editor.ProjectHandle, Strings.Visu_UserMgmt_Update_Elements, Severity.Information));
                _bAddMessageInfo = false;
            }

            string strElementType = FindTranslatedElementType(visuElem);
            string strErrorText = string.Format(Strings.Visu_UserMgmt_Update_ElementFound, strElementType);

            APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(visuElem.OwningObjectGuid, 
                _parent.Editor.ProjectHandle, strErrorText, Severity.Text, pos));
        }

        //Hinzufuegen der Message im Ausgabefenster
        private void AddMessageHotkey(IHotkeyInput2 hotkey)
        {
            IVisualSourcePosition7 cpos = APEnvironment.CreateVisualSourcePosition();
            long pos = 0;
            cpos.HotkeyPosition = true;
            cpos.IsHotkeyActionPosition = true;
            cpos.IsHotkeyKeyPosition = true;
            cpos.Position = hotkey.Id;

            pos = cpos.Position;
            if (_bAddMessageInfo)
            {
                APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(Guid.Empty, 
                    _parent.Editor.ProjectHandle, Strings.Visu_UserMgmt_Update_Elements, Severity.Information));
                _bAddMessageInfo = false;
            }

            string strErrorText = string.Format(Strings.Visu_UserMgmt_Update_HotkeyFound, hotkey.Hotkey.CanonicalKeyName);

            APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(_HotkeyMessageGuid, 
                _parent.Editor.ProjectHandle, strErrorText, Severity.Text, pos));
        }

        //Hinzufuegen der Standardmeldung im Ausgabefenster
        private void AddDefaultMessage()
        {
            // Called only when no element or hotkey changed during the action.
            APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(Guid.Empty, 
                _parent.Editor.ProjectHandle, Strings.Visu_UserMgmt_Update_Elements, Severity.Information));
            APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory, new VisualMessage(Guid.Empty, 
                _parent.Editor.ProjectHandle, Strings.Visu_UserMgmt_Update_NoUpdate, Severity.Text));
        }







        //Section for Automatically control of radio buttons

        //If New Group (Two Combo) is changed, the rename option is checked
        private void _comboNewGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Bound to DropDownClosed, so it runs whenever the list closes, even without a new
            // selection. It selects the add action.
            _radioUpdateAddGroup.Checked = true;
        }

        //If Add Like Group (Combo) is changed, the Add Like Group is checked, but 
        //also the Add New Group (Combobox) too
        private void _comboAddLikeGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a template implies both the like-group mode and the add action.
            _radioUpdAddLikeGroup.Checked = true;
            _radioUpdateAddGroup.Checked = true;
        }

        //If Add For Group (Combo) with Right is changed, the Explicitly must be checked,
        //but also the Add New Group (Combobox); because their are dependency
        private void _comboAddRight_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a right implies both the explicit mode and the add action.
            _radioUpdAddExplizit.Checked = true;
            _radioUpdateAddGroup.Checked = true;
        }

        //If Add For Hotkeys (Combo) with Hey is changed, the Explicitly must be checked,
        //but also the Add New Group (Combobox); because their are dependency
        private void _comboAddForHotkey_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a hotkey right also implies the explicit mode and the add action.
            _radioUpdAddExplizit.Checked = true;
            _radioUpdateAddGroup.Checked = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The item order of _comboAddRight and _comboAddForHotkey comes from
        /// resources and must match the index mapping in AddGroup and AddGroupInHotkeys.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VisuUserMgmtUpdateDialog));
            this._buttonUpdate = new Button();
            this._groupBoxSettings = new GroupBox();
            this._groupBoxNewGroup = new GroupBox();
            this._label2 = new Label();
            this._label1 = new Label();
            this._comboAddForHotkey = new ComboBox();
            this._comboAddRight = new ComboBox();
            this._radioUpdAddLikeGroup = new RadioButton();
            this._comboAddLikeGroup = new ComboBox();
            this._radioUpdAddExplizit = new RadioButton();
            this._radioUpdateRename = new RadioButton();
            this._comboNewGroup = new ComboBox();
            this._radioUpdateAddGroup = new RadioButton();
            this._radioUpdateDelete = new RadioButton();
            this._labelUpdateText = new Label();
            this._buttonCloseDialog = new Button();
            this._groupBoxSettings.SuspendLayout();
            this._groupBoxNewGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // _buttonUpdate
            // 
            resources.ApplyResources(this._buttonUpdate, "_buttonUpdate");
            this._buttonUpdate.Name = "_buttonUpdate";
            this._buttonUpdate.UseVisualStyleBackColor = true;
            this._buttonUpdate.Click += new EventHandler(this._buttonUpdate_Click);
            // 
            // _groupBoxSettings
            // 
            this._groupBoxSettings.Controls.Add(this._groupBoxNewGroup);
            this._groupBoxSettings.Controls.Add(this._radioUpdateRename);
            this._groupBoxSettings.Controls.Add(this._comboNewGroup);
            this._groupBoxSettings.Controls.Add(this._radioUpdateAddGroup);
            this._groupBoxSettings.Controls.Add(this._radioUpdateDelete);
            resources.ApplyResources(this._groupBoxSettings, "_groupBoxSettings");
            this._groupBoxSettings.Name = "_groupBoxSettings";
            this._groupBoxSettings.TabStop = false;
            // 
            // _groupBoxNewGroup
            // 
            this._groupBoxNewGroup.Controls.Add(this._label2);
            this._groupBoxNewGroup.Controls.Add(this._label1);
            this._groupBoxNewGroup.Controls.Add(this._comboAddForHotkey);
            this._groupBoxNewGroup.Controls.Add(this._comboAddRight);
            this._groupBoxNewGroup.Controls.Add(this._radioUpdAddLikeGroup);
            this._groupBoxNewGroup.Controls.Add(this._comboAddLikeGroup);
            this._groupBoxNewGroup.Controls.Add(this._radioUpdAddExplizit);
            resources.ApplyResources(this._groupBoxNewGroup, "_groupBoxNewGroup");
            this._groupBoxNewGroup.Name = "_groupBoxNewGroup";
            this._groupBoxNewGroup.TabStop = false;
            // 
            // _label2
            // 
            resources.ApplyResources(this._label2, "_label2");
            this._label2.Name = "_label2";
            // 
            // _label1
            // 
            resources.ApplyResources(this._label1, "_label1");
            this._label1.Name = "_label1";
            // 
            // _comboAddForHotkey
            // 
            this._comboAddForHotkey.DropDownStyle = ComboBoxStyle.DropDownList;
            this._comboAddForHotkey.FormattingEnabled = true;
            this._comboAddForHotkey.Items.AddRange(new object[] {
                resources.GetString("_comboAddForHotkey.Items"),
                resources.GetString("_comboAddForHotkey.Items1")});
            resources.ApplyResources(this._comboAddForHotkey, "_comboAddForHotkey");
            this._comboAddForHotkey.Name = "_comboAddForHotkey";
            this._comboAddForHotkey.DropDownClosed += new EventHandler(this._comboAddForHotkey_SelectedIndexChanged);
            // 
            // _comboAddRight
            // 
            this._comboAddRight.DropDownStyle = ComboBoxStyle.DropDownList;
            this._comboAddRight.FormattingEnabled = true;
            this._comboAddRight.Items.AddRange(new object[] {
                resources.GetString("_comboAddRight.Items"),
                resources.GetString("_comboAddRight.Items1"),
                resources.GetString("_comboAddRight.Items2")});
            resources.ApplyResources(this._comboAddRight, "_comboAddRight");
            this._comboAddRight.Name = "_comboAddRight";
            this._comboAddRight.DropDownClosed += new EventHandler(this._comboAddRight_SelectedIndexChanged);
            // 
            // _radioUpdAddLikeGroup
            // 
            resources.ApplyResources(this._radioUpdAddLikeGroup, "_radioUpdAddLikeGroup");
            this._radioUpdAddLikeGroup.Name = "_radioUpdAddLikeGroup";
            this._radioUpdAddLikeGroup.TabStop = true;
            this._radioUpdAddLikeGroup.UseVisualStyleBackColor = true;
            // 
            // _comboAddLikeGroup
            // 
            this._comboAddLikeGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            this._comboAddLikeGroup.FormattingEnabled = true;
            resources.ApplyResources(this._comboAddLikeGroup, "_comboAddLikeGroup");
            this._comboAddLikeGroup.Name = "_comboAddLikeGroup";
            this._comboAddLikeGroup.DropDownClosed += new EventHandler(this._comboAddLikeGroup_SelectedIndexChanged);
            // 
            // _radioUpdAddExplizit
            // 
            resources.ApplyResources(this._radioUpdAddExplizit, "_radioUpdAddExplizit");
            this._radioUpdAddExplizit.Name = "_radioUpdAddExplizit";
            this._radioUpdAddExplizit.TabStop = true;
            this._radioUpdAddExplizit.UseVisualStyleBackColor = true;
            // 
            // _radioUpdateRename
            // 
            resources.ApplyResources(this._radioUpdateRename, "_radioUpdateRename");
            this._radioUpdateRename.Name = "_radioUpdateRename";
            this._radioUpdateRename.TabStop = true;
            this._radioUpdateRename.UseVisualStyleBackColor = true;
            // 
            // _comboNewGroup
            // 
            this._comboNewGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            this._comboNewGroup.FormattingEnabled = true;
            resources.ApplyResources(this._comboNewGroup, "_comboNewGroup");
            this._comboNewGroup.Name = "_comboNewGroup";
            this._comboNewGroup.DropDownClosed += new EventHandler(this._comboNewGroup_SelectedIndexChanged);
            // 
            // _radioUpdateAddGroup
            // 
            resources.ApplyResources(this._radioUpdateAddGroup, "_radioUpdateAddGroup");
            this._radioUpdateAddGroup.Name = "_radioUpdateAddGroup";
            this._radioUpdateAddGroup.TabStop = true;
            this._radioUpdateAddGroup.UseVisualStyleBackColor = true;
            // 
            // _radioUpdateDelete
            // 
            resources.ApplyResources(this._radioUpdateDelete, "_radioUpdateDelete");
            this._radioUpdateDelete.Name = "_radioUpdateDelete";
            this._radioUpdateDelete.TabStop = true;
            this._radioUpdateDelete.UseVisualStyleBackColor = true;
            // 
            // _labelUpdateText
            // 
            resources.ApplyResources(this._labelUpdateText, "_labelUpdateText");
            this._labelUpdateText.Name = "_labelUpdateText";
            // 
            // _buttonCloseDialog
            // 
            this._buttonCloseDialog.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._buttonCloseDialog, "_buttonCloseDialog");
            this._buttonCloseDialog.Name = "_buttonCloseDialog";
            this._buttonCloseDialog.UseVisualStyleBackColor = true;
            // 
            // VisuUserMgmtUpdateDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._buttonCloseDialog;
            this.Controls.Add(this._buttonCloseDialog);
            this.Controls.Add(this._buttonUpdate);
            this.Controls.Add(this._groupBoxSettings);
            this.Controls.Add(this._labelUpdateText);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VisuUserMgmtUpdateDialog";
            this.ShowInTaskbar = false;
            this._groupBoxSettings.ResumeLayout(false);
            this._groupBoxSettings.PerformLayout();
            this._groupBoxNewGroup.ResumeLayout(false);
            this._groupBoxNewGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.VisualElem (visual elements, their members, access rights and hotkeys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
    public enum VisuAccessRightType
    {
        Invisible,
        Normal,
        Full
    }

    public interface IHotkeyInput
    {
    }

    public interface IHotkeyInput2 : IHotkeyInput
    {
        int Id { get; }

        Hotkey Hotkey { get; }

        List<IVisuAccessRightHotkeyInfo> AccessRights { get; }
    }

    /// <summary>A key with its modifier keys, as a hotkey is configured.</summary>
    public class Hotkey
    {
        public Hotkey(Keys keyData)
        {
            KeyData = keyData;
        }

        public Keys KeyData { get; }

        /// <summary>The key as "Ctrl+Shift+Alt+Key" (modifiers only where pressed).</summary>
        public string CanonicalKeyName
        {
            get
            {
                string stName = (KeyData & Keys.KeyCode).ToString();
                if ((KeyData & Keys.Alt) != 0)
                    stName = "Alt+" + stName;
                if ((KeyData & Keys.Shift) != 0)
                    stName = "Shift+" + stName;
                if ((KeyData & Keys.Control) != 0)
                    stName = "Ctrl+" + stName;
                return stName;
            }
        }
    }

    public interface IInputAssistantImagePoolEditor
    {
        void Initialize(int nProjectHandle, Guid objectGuid);

        /// <summary>Lets the user pick an image; returns its id, or null when nothing was chosen.</summary>
        string OpenImagePoolInputAssistantDialog(IWin32Window owner, Control caller, string stInitialValue);

        /// <summary>The handler runs when the user finished a key input in the working text box (Enter).</summary>
        void RegisterTextBoxKeyPressDoneEvent(EventHandler handler);

        void SetWorkingTextBox(TextBox textBox);
    }

    public interface IVisuAccessRightInfo
    {
        string GroupName { get; set; }

        int GroupId { get; set; }

        VisuAccessRightType AccessRight { get; set; }
    }

    public interface IVisualElem
    {
        /// <summary>The element's configuration as a type node tree (null if the element has none).</summary>
        ITypeNodeTree DescriptionTree { get; }

        string ElementName { get; }

        /// <summary>The element type as installed in the element repository.</summary>
        string TypeName { get; }

        IVisualElemMember GetVisualElemMember(string stMemberName);
    }

    public interface IVisualElem6 : IVisualElem
    {
        int Id { get; }
    }

    public interface IVisualElem14 : IVisualElem6
    {
        Guid OwningObjectGuid { get; }

        /// <summary>The access rights per user group (<see cref="IVisuAccessRightInfo"/> items).</summary>
        ArrayList UserMgmtAccesRights { get; }
    }

    public interface IVisualElem15 : IVisualElem14
    {
    }

    public interface IVisualElem19 : IVisualElem15
    {
        /// <summary>The member whose type node has the given CRC id, or null.</summary>
        IVisualElemMember GetVisualElemMember(uint nCRCId);

        /// <summary>The element (this one or a sub element) that owns the type node.</summary>
        IVisualElem GetOwningElement(ITypeNode typeNode);
    }

    public interface IVisualElemList : IEnumerable
    {
        int Count { get; }

        IVisualElem this[int nIndex] { get; }
    }

    public interface IVisualElemMember
    {
        object Value { get; set; }
    }
}

// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Options that the plug-in calls
// (the option storage and option pages).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionStorage
    {
        IOptionKey GetRootKey(OptionRoot root);

        event OptionEventHandler OptionChanged;
    }

    public interface IOptionKey
    {
        string Name { get; }

        /// <summary>The value of <paramref name="stValueName"/>; null if none.</summary>
        object this[string stValueName] { get; set; }

        bool HasValue(string stValueName, Type valueType);

        /// <summary>The sub key (created if missing).</summary>
        IOptionKey CreateSubKey(string stName);
    }

    public class OptionEventArgs : EventArgs
    {
        public OptionEventArgs(IOptionKey optionKey, string stValue)
        {
            OptionKey = optionKey;
            Value = stValue;
        }

        public IOptionKey OptionKey { get; }

        /// <summary>The name of the changed value.</summary>
        public string Value { get; }
    }

    public enum OptionRoot
    {
        User,
        Project
    }

    /// <summary>A page of the options dialog.</summary>
    public interface IOptionEditor
    {
        OptionRoot OptionRoot { get; }

        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        Control CreateControl();

        /// <summary>Saves the control's input; false (with a message) if it is not valid.</summary>
        bool Save(Control control, ref string stMessage, ref Control failedControl);
    }

    public delegate void OptionEventHandler(object sender, OptionEventArgs e);
}

// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Options that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionStorage
    {
    }

    public interface IOptionKey
    {
    }

    public class OptionEventArgs : EventArgs
    {
    }

    public enum OptionRoot
    {
    }

    public interface IOptionEditor
    {
    }


    public delegate void OptionEventHandler(object sender, OptionEventArgs e);
}

// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Views that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IView
    {
    }

    public interface IEditorView
    {
    }

    public interface IEditorViewFactory
    {
    }

    public interface IModelessEditorViewFactory
    {
    }

    public enum DockingPosition
    {
    }

    public interface ISuppressStandardControlHandling
    {
    }

    public interface IDpiAdapter
    {
    }

}

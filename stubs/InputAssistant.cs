// Host stand-in: the host IDE's input assistant (PELTELOR.ElreVia.InputAssistant): categories of
// items to pick from, the dialog service and the builder of completion lists.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantService
    {
        /// <summary>
        /// Shows the dialog listing the items of <paramref name="categories"/> and returns the text
        /// of the chosen item, or null when cancelled. <paramref name="initialCategory"/> is shown
        /// first, <paramref name="stInitialSelection"/> is preselected, <paramref name="stFilterText"/>
        /// starts the name filter and <paramref name="itemFilter"/> hides items it rejects.
        /// </summary>
        string Invoke(IInputAssistantCategory[] categories, IInputAssistantCategory initialCategory, string stInitialSelection, string stFilterText, string stCaption, Predicate<IInputAssistantItem> itemFilter, int nProjectHandle, Guid gdApplication, IWin32Window owner);
    }

    public interface IInputAssistantCategory
    {
        string Name { get; }

        /// <summary>
        /// The items below <paramref name="stAccessPath"/> (all top-level items for an empty path),
        /// for the application <paramref name="gdObject"/> or the application that holds that object.
        /// </summary>
        IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, Guid gdObject);
    }

    public interface IInputAssistantItem
    {
        string Name { get; }

        Icon Icon { get; }
    }

    public interface IInputAssistantItem2 : IInputAssistantItem
    {
        string Comment { get; }
    }

    public interface IVariablesInputAssistantCategory : IInputAssistantCategory
    {
        /// <summary>Decides for each variable whether it is listed; null lists all.</summary>
        AcceptVariableEventHandler CallbackVariable { get; set; }
    }

    public interface IPOUsInputAssistantCategory : IInputAssistantCategory
    {
    }

    public interface IIntelliSenseBuilder
    {
        IInputAssistantCategory[] Categories { get; set; }

        IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, Guid gdObject);
    }

    public interface ICommonInputAssistantCategories
    {
        IInputAssistantCategory[] GetExpressionCategoriesWithContext(int projectHandle, Guid callingObject);
    }

    /// <summary>
    /// Asked for each variable that a variables category would list: <paramref name="signature"/>
    /// declares it, <paramref name="signTopLevel"/> is where the access path starts and
    /// <paramref name="signCurrent"/> belongs to the object the list is made for (may be null).
    /// </summary>
    public delegate bool AcceptVariableEventHandler(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent);
}

// Host stand-in: the host IDE's single-line IEC text editor (PELTELOR.ElreVia.IECTextEditor).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor
    {
        Control Control { get; }

        IInputAssistantCategory[] InputAssistantCategories { get; set; }

        Rectangle Bounds { get; set; }

        string Text { get; set; }

        Font Font { get; set; }

        Color ForeColor { get; set; }

        Color BackColor { get; set; }

        int SelectionStart { get; }

        int SelectionLength { get; }

        void Select(int nStart, int nLength);

        void SelectAll();

        void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback);
    }

    public interface ISingleLineIECTextEditor3 : ISingleLineIECTextEditor
    {
        event EventHandler TextChanged;
    }

    public interface ISingleLineIECTextEditor6 : ISingleLineIECTextEditor3
    {
        bool AcceptsTab { get; set; }
    }

    public interface ISingleLineIECTextEditor7 : ISingleLineIECTextEditor6
    {
        /// <summary>Grey text shown while the editor is empty and unfocused.</summary>
        string CueText { get; set; }

        /// <summary>The view part that tells which standard commands (undo, redo) the editor handles itself.</summary>
        ISuppressStandardControlHandling SupppressStandardControlHandling { get; set; }
    }

    /// <summary>
    /// Asked for the completion items below <paramref name="stAccessPath"/>; the three arrays are
    /// parallel and may be null when there are none.
    /// </summary>
    public delegate void IntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate);
}

using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts
{
    /// <summary>  Implements TableModel for the Tree viewer with font names, download flags and reset buttons  </summary>
    internal class CurrentFontsTableModel : DefaultTreeTableModel
    {
        /// <summary>
        /// The owning editor is handed to every node so a reset can raise its TableInEdit flag
        /// while the options are written back.
        /// </summary>
        FontDownloadEditor _parentEditor;

        /// <summary>
        /// The constructor stores the parent and creates the columns
        /// </summary>
        /// <param name="parentEditor"></param>
        internal CurrentFontsTableModel(FontDownloadEditor parentEditor)
        {
            _parentEditor = parentEditor;
            // Column order here must match COLIDX_FONTNAME, COLIDX_DOWNLOAD and COLIDX_RESET in
            // CurrentFontTableNode; inserting or reordering a column shifts every index the nodes
            // use.
            AddColumn(Strings.FontSettings_FontColumn, HorizontalAlignment.Left, new OwnLabelTreeTableViewRendererPreferredWidth(200, false),
                TextBoxTreeTableViewEditor.TextBox, false);
            AddColumn(Strings.FontSettings_DownloadColumn, HorizontalAlignment.Center, new OwnGrayedCheckboxTreeTableViewRenderer(100),
                SeveralCheckStatesEditor.Checkbox, false);
            AddColumn(Strings.FontSettings_ResetColumn, HorizontalAlignment.Center, new OwnDeleteButtonTreeTableViewRendererPreferredWidth(100),
                CheckBoxTreeTableViewEditor.CheckBox, true);
            // Runs last so the three columns exist before any root node asks for values by column
            // index.
            Initialize();
        }

        /// <summary>
        /// Fills the table once from the current option set; a null set leaves the table empty
        /// rather than failing.
        /// </summary>
        private void Initialize()
        {
            PELTELOR.ElreVia.VisualObject.IFontDownloadInfoSet LInfoSet = OptionsHelper.FontDownloadActivationInfo;
            if (LInfoSet != null)
            {
                foreach (PELTELOR.ElreVia.VisualObject.IFontDownloadInfo FI in LInfoSet.FontDownloadInfos)
                {
                    // Only fonts whose download behaviour the user has decided are listed, so
                    // undecided fonts never get a reset button.
                    if (FI.BehaviourForDownloadDefined)
                    {
                        CurrentFontTableNode nodeFont = new CurrentFontTableNode(this, FI.Fontname, FI.DownloadActiv, FI.BehaviourForDownloadDefined, _parentEditor);
                        AddRootNode(nodeFont);
                    }
                }
            }
        }
    }

    /// <summary> Node for the Tree Table which stores the informations of a font name, download flag and reset button </summary>
    internal class CurrentFontTableNode : ITreeTableNode
    {
        /// <summary> Store a model </summary>
        CurrentFontsTableModel _model;
        /// <summary> Name of the font (ModuleFileName) </summary>
        string _stFontname;
        /// <summary> Flag. Is the font to download </summary>
        bool _bDownload;
        /// <summary> Is Behavior defined, flag could not don by the compiler - we need this flag to search the fonts which are already defined by the user </summary>
        bool _bDefined;
        /// <summary> Reset the behavior in the module object </summary>
        bool _bReset;
        /// <summary> Parent dialog to mark the setting as not in edit at modifiying </summary>
        FontDownloadEditor _parentEditor;

        // Column index definitions
        /// <summary> Fontname column index. Please use as index for columns </summary>
        const int COLIDX_FONTNAME = 0;
        /// <summary> Download column index. Please use as index for columns </summary>
        const int COLIDX_DOWNLOAD = 1;
        /// <summary> Reset column index. Please use as index for columns </summary>
        const int COLIDX_RESET = 2;

        /// <summary>
        /// Constructor of the node
        /// </summary>
        /// <param name="model">The accociated tree table model</param>
        /// <param name="stFont">The font name</param>
        /// <param name="bDownload">Flag whether it is to download</param>
        /// <param name="bDefined">Flag whether the behavior is defined</param>
        /// <param name="parentEditor">The accociated editor</param>
        internal CurrentFontTableNode(CurrentFontsTableModel model, string stFont, bool bDownload, bool bDefined, FontDownloadEditor parentEditor)
        {
            _model = model;
            _stFontname = stFont;
            _bDownload = bDownload;
            _bDefined = bDefined;
            _bReset = false;
            _parentEditor = parentEditor;
        }

        /// <summary>
        /// Every font is a flat root entry under the model's sentinel, so nodes have no children.
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            // The node's index is resolved through the sentinel because all font nodes are
            // siblings at the root.
            return _model.Sentinel.GetIndex(node);
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_FONTNAME: //Name of the font
                    return _stFontname;
                // The cell value is a bool; the grayed checkbox renderer shows true as a black
                // tick and false as a grey tick.
                case COLIDX_DOWNLOAD: //Flag. Is Behavior for download defined in the compiler
                    return _bDownload;
                case COLIDX_RESET: //Delete button
                    return _bReset;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Only the reset button column accepts edits; name and download flag are shown
            // read-only.
            switch (nColumnIndex)
            {
                case COLIDX_FONTNAME: //Name of the font
                    return false;
                case COLIDX_DOWNLOAD: //Flag. Is Behavior for download defined in the compiler
                    return false;
                case COLIDX_RESET: //Delete button
                    return true;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public ITreeTableNode Parent
        {
            get { return _model.Sentinel; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                // A false value is ignored, so only pressing the button resets; a second reset
                // cannot reach this node because it is removed from the table first.
                case COLIDX_RESET: //Delete button
                    if ((bool)value == true) //Set reset
                    {
                        // Local state is cleared before the row is removed, so the node holds the
                        // reset state even if it is still referenced.
                        _bReset = true;
                        _bDownload = false;
                        _bDefined = false;
                        _model.RemoveRootNode(this);
                        // Writes the reset into the stored options after the row is gone, so the
                        // table already matches the options when the editor reacts to the change.
                        UpdateUserOptionSettings();
                    }
                    break;
                case COLIDX_FONTNAME:
                // Name and download cells are read-only, so values pushed here are silently
                // dropped instead of raising.
                case COLIDX_DOWNLOAD: //Flag. Is Behavior for download defined in the compiler
                    break;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
        /// Marks the font as undecided again in the option set and writes the whole set back.
        /// </summary>
        private void UpdateUserOptionSettings()
        {
            PELTELOR.ElreVia.VisualObject.IFontDownloadInfoSet LInfoSet = OptionsHelper.FontDownloadActivationInfo;
            if (LInfoSet != null)
            {
                // search fontname
                PELTELOR.ElreVia.VisualObject.IFontDownloadInfo FI = null;
                // A font missing from the set is not an error; the set is still written back
                // unchanged.
                if (LInfoSet.TryGetValue(_stFontname, out FI))
                {
                    FI.DownloadActiv = false;
                    FI.BehaviourForDownloadDefined = false;
                }
                // TableInEdit is raised only around the assignment so the editor can tell this
                // write came from the table itself; leaving it set would hide later external
                // changes.
                _parentEditor.TableInEdit = true;
                OptionsHelper.FontDownloadActivationInfo = LInfoSet;
                _parentEditor.TableInEdit = false;
            }
        }
    }



    /// <summary> Special class for Several checked - used for rendering the grayed checkbox in the table </summary>
    class SeveralCheckStatesEditor : ITreeTableViewEditor
    {
        public static readonly SeveralCheckStatesEditor Checkbox = new SeveralCheckStatesEditor();
        /// <summary>
        /// Toggles the state stored in the helper control's Tag: checked or black checked becomes
        /// unchecked, unchecked becomes checked, any other state or a non-state Tag yields null.
        /// </summary>
        public object AcceptEdit( TreeTableViewNode node, Control control )
        {
            if (control.Tag != null && control.Tag is SeveralCheckedStates )
            {
                SeveralCheckedStates point = (SeveralCheckedStates)control.Tag;
                if (point == SeveralCheckedStates.Checked || point == SeveralCheckedStates.BlackChecked)
                    return SeveralCheckedStates.Unchecked;
                else if (point == SeveralCheckedStates.Unchecked)
                    return SeveralCheckedStates.Checked;
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// The TextBox is an invisible carrier for the cell value; empty bounds keep it off screen
        /// and bEditComplete makes the edit finish at once.
        /// </summary>
        public Control BeginEdit( TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete )
        {
            TextBox result = new TextBox();
            result.Bounds = Rectangle.Empty;
            result.Tag = node.CellValues[nColumnIndex];
            bEditComplete = true;
            return result;
        }

        public bool OneClickEdit( TreeTableViewNode node, int nColumnIndex )
        {
            return false;
        }
    }

    /// <summary>
    /// Renders a check box with a black or a grey check mark
    /// </summary>
    /// <remarks>
    /// The value is expected to be true if the shown image should be black checked, false if it should be grey checked.
    /// </remarks>
    public class OwnGrayedCheckboxTreeTableViewRenderer : SeveralCheckedStatesTreeTableViewRenderer
    {
        /// <summary>
        /// Preferred Width for renderer
        /// </summary>
        private int _nPreferredWidth;

        /// <summary>
        /// Constructor. Constructs a <see cref="OwnGrayedCheckboxTreeTableViewRenderer">OwnGrayedCheckboxTreeTableViewRenderer</see> object.
        /// </summary>
        /// <param name="iPreferredWidth">The preferred width in pixels.</param>
        public OwnGrayedCheckboxTreeTableViewRenderer( int iPreferredWidth )
        {
            _nPreferredWidth = iPreferredWidth;
        }
        public override int GetPreferredWidth( TreeTableViewNode node, int nColumnIndex, Graphics g )
        {
            return _nPreferredWidth;
        }
        protected override Image GetImageByValue( object value )
        {
            // Values are cast to bool unchecked here, relying on IsValidValue to filter other
            // types first.
            if ((bool)value == true)
                return base.GetImageByValue(SeveralCheckedStates.BlackChecked);
            else
                return base.GetImageByValue(SeveralCheckedStates.GrayChecked);
        }

        protected override bool IsValidValue(object value)
        {
 	        return value is bool;
        }
    }


    /// <summary>
    /// Renders a delete button
    /// </summary>
    /// <remarks>
    /// The real deletion must be handled by the model.
    /// </remarks>
    public class OwnDeleteButtonTreeTableViewRendererPreferredWidth : CheckBoxTreeTableViewRenderer
    {
        /// <summary>
        /// Preferred width for renderer
        /// </summary>
        private int _nPreferredWidth;

        /// <summary>
        /// Constructor, sets the preferred current width of view
        /// </summary>
        /// <param name="iPreferredWidth">width</param>
        public OwnDeleteButtonTreeTableViewRendererPreferredWidth(int iPreferredWidth)
        {
            _nPreferredWidth = iPreferredWidth;
        }

        /// <summary>
        /// Draws delete button in tree table cell
        /// </summary>
        /// <param name="node">node</param>
        /// <param name="nModelColumnIndex">index</param>
        /// <param name="g">graphics</param>
        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            object value = node.CellValues[nModelColumnIndex];
            Rectangle bounds = node.GetBounds(nModelColumnIndex, CellBoundsPortion.CellContents);

            if (IsValidValue(value))
            {
                // The button is at most 50 pixels wide and centred; for a 100 pixel cell X is Left
                // + (100 - 50) / 2 = Left + 25.
                int nImageWidth = Math.Min(50, bounds.Width);
                Rectangle rectButton = new Rectangle();
                // One pixel of inset at top and bottom keeps the button clear of the grid lines.
                rectButton.Height = bounds.Height - 2;
                rectButton.Width = nImageWidth;
                rectButton.X = bounds.Left + (bounds.Width - nImageWidth) / 2;
                rectButton.Y = bounds.Top + 1;
                ControlPaint.DrawButton(g, rectButton, ButtonState.Normal);

                //draw ok as string
                Brush brush = new SolidBrush(Color.Black);
                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                // The caption is centred in the full cell bounds, not the button rectangle, which
                // lines up only because the button is centred too.
                g.DrawString(Strings.FontSettings_OK, view.Font, brush, bounds, stringFormat);
            }
        }

        /// <summary>
        /// Returns button width
        /// </summary>
        /// <param name="node">node</param>
        /// <param name="nColumnIndex">column index</param>
        /// <param name="g">graphic</param>
        /// <returns>preferred width</returns>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return _nPreferredWidth;
        }
    }

    /// <summary>
    /// Renders a label with preferred width.
    /// </summary>
    public class OwnLabelTreeTableViewRendererPreferredWidth : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Preferred Width for renderer
        /// </summary>
        private int _nPreferredWidth;

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="nPreferredWidth">Preferred width.</param>
        /// <param name="bPathEllipses">if set to <c>true</c> displays paths with path ellipses.</param>
        public OwnLabelTreeTableViewRendererPreferredWidth(int nPreferredWidth, bool bPathEllipses)
            : base(bPathEllipses)
        {
            _nPreferredWidth = nPreferredWidth;
        }

        /// <summary>
        /// Returns preferred width
        /// </summary>
        /// <param name="node">node</param>
        /// <param name="nColumnIndex">columnindex</param>
        /// <param name="g">graphics</param>
        /// <returns>preferred width</returns>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return _nPreferredWidth;
        }
    }
}

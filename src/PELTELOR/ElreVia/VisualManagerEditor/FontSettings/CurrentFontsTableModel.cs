using System;
using System.Drawing;
using System.Windows.Forms;


using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectList;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    /// <summary>
    /// Table of the fonts whose download behaviour is defined, with a font name column, a grayed
    /// download flag and an editable reset button.
    /// </summary>
    class CurrentFontsTableModel : DefaultTreeTableModel
    {
        FontDownloadEditor _parentEditor;

        internal CurrentFontsTableModel(FontDownloadEditor parentEditor)
        {
            this._parentEditor = parentEditor;

            // The column order must match the COLIDX_ constants used in CurrentFontTableNode.
            this.AddColumn(Strings.FontSettings_FontColumn, HorizontalAlignment.Left, new OwnLabelTreeTableViewRendererPreferredWidth(200, false), TextBoxTreeTableViewEditor.TextBox, false);
            this.AddColumn(Strings.FontSettings_DownloadColumn, HorizontalAlignment.Center, new OwnGrayedCheckboxTreeTableViewRenderer(100), SeveralCheckStatesEditor.Checkbox, false);
            this.AddColumn(Strings.FontSettings_ResetColumn, HorizontalAlignment.Center, new OwnDeleteButtonTreeTableViewRendererPreferredWidth(100), CheckBoxTreeTableViewEditor.CheckBox, true);

            // Rows are built once from the stored options; later option changes need a new model
            // to show up.
            this.Initialize();
        }


        private void Initialize()
        {
            IFontDownloadInfoSet storedInfos = OptionsHelper.FontDownloadActivationInfo;

            if (storedInfos != null)
            {
                foreach (IFontDownloadInfo downloadInfo in storedInfos.FontDownloadInfos)
                {
                    // Fonts with undefined behaviour, which includes every font added by the font
                    // editor, are left out of the table.
                    if (downloadInfo.BehaviourForDownloadDefined)
                    {
                        CurrentFontTableNode node = new CurrentFontTableNode(this, downloadInfo.Fontname, 
                                                                             downloadInfo.DownloadActiv, 
                                                                             downloadInfo.BehaviourForDownloadDefined,
                                                                             _parentEditor);
                        this.AddRootNode(node);
                    }
                }
            }
        }
        
    }



    /// <summary>
    /// One table row per font. Only the reset column can be edited, and a reset removes the row
    /// from the model.
    /// </summary>
    class CurrentFontTableNode : ITreeTableNode
    {
        // -- attributes ---------------------------------------------------------
        // reference to model
        private CurrentFontsTableModel _model;

        // name of font
        private string _stFontname;
        // -- attributes ---------------------------------------------------------
        private bool _bDownload = false;
        private bool _bDefined = false;
        private bool _bReset = false;

        private FontDownloadEditor _parentEditor;

        // indexes of columns displayed for visu managers
        private const int COLIDX_FONTNAME = 0;
        private const int COLIDX_DOWNLOAD = 1;
        private const int COLIDX_RESET = 2;



        // -- constructors -------------------------------------------------------
        internal CurrentFontTableNode(CurrentFontsTableModel model, string stFont, bool bDownload, bool bDefined, FontDownloadEditor parentEditor)
        {
            _model = model;
            _stFontname = stFont;
            _bDownload = bDownload;
            _bDefined = bDefined;
            _bReset = false;
            _parentEditor = parentEditor;
        }

        // -- methods ------------------------------------------------------------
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
            // The index is looked up in the model's sentinel, because all rows are root nodes.
            return _model.Sentinel.GetIndex(node);
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_FONTNAME:
                    return _stFontname;
                case COLIDX_DOWNLOAD:
                    // The download column returns a bool, which
                    // OwnGrayedCheckboxTreeTableViewRenderer requires.
                    return _bDownload;
                case COLIDX_RESET:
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
            // Only one column is editable, and all rows can change its value for that column.
            switch (nColumnIndex)
            {
                case COLIDX_FONTNAME:
                    return false;
                case COLIDX_DOWNLOAD:
                    return false;
                case COLIDX_RESET:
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
                case COLIDX_FONTNAME:
                    // no action
                    break;
                case COLIDX_DOWNLOAD:
                    // no action
                    break;
                case COLIDX_RESET:
                    // The reset only applies if a writable config can be obtained and the new
                    // value is true; unchecking does nothing.
                    if ((this._parentEditor.GetFontDownloadConfiguration(true) != null) && ((bool)value) == true)
                    {
                        _bReset = true;
                        _bDownload = false;
                        _bDefined = false;

                        // node is removed from binding
                        _model.RemoveRootNode(this);

                        this.UpdateUserOptionSettings();
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
        /// Marks the font's stored info as inactive and undefined; a font not found in the set is
        /// left alone, but the set is still written back.
        /// </summary>
        private void UpdateUserOptionSettings()
        {
            IFontDownloadInfoSet fontSettings = OptionsHelper.FontDownloadActivationInfo;
            if (fontSettings != null)
            {
                IFontDownloadInfo fontDownloadInfo = null;
                if (fontSettings.TryGetValue(_stFontname, out fontDownloadInfo))
                {
                    fontDownloadInfo.DownloadActiv = false;
                    fontDownloadInfo.BehaviourForDownloadDefined = false;
                }

                // TableInEdit is raised around the assignment so that handlers triggered by the
                // options change can tell the table itself made the change.
                this._parentEditor.TableInEdit = true;
                OptionsHelper.FontDownloadActivationInfo = fontSettings;
                this._parentEditor.TableInEdit = false;
            }

        }
    }







    /// <summary>
    /// Editor that toggles a tri-state check value: either checked state becomes Unchecked,
    /// Unchecked becomes CheckSensitive, and any other value or a missing tag leaves the cell
    /// unchanged.
    /// </summary>
    class SeveralCheckStatesEditor : ITreeTableViewEditor
    {
        public static readonly SeveralCheckStatesEditor Checkbox = new SeveralCheckStatesEditor();

        /// <summary>
        /// Called after the user edited the value shown.
        /// </summary>
        /// <param name="node">The node whose value is being edited.</param>
        /// <param name="control">The control returned from BeginEdit.</param>
        /// <returns>The new value of the cell, or null if the value should not change (e.g. parsing error).</returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control.Tag != null && control.Tag is SeveralCheckedStates)
            {
                SeveralCheckedStates eCheckValue = (SeveralCheckedStates)control.Tag;
                if (eCheckValue == SeveralCheckedStates.CheckInsensitive
                 || eCheckValue == SeveralCheckedStates.CheckSensitive)
                {
                    return SeveralCheckedStates.Unchecked;
                }
                else if (eCheckValue == SeveralCheckedStates.Unchecked)
                {
                    return SeveralCheckedStates.CheckSensitive;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Returns a control used to edit the cell value of the specified node and column.
        /// </summary>
        /// <param name="node">The node whose value will be edited.</param>
        /// <param name="nColumnIndex">The model column index to edit.</param>
        /// <param name="cImmediate">The first character the user typed.  This allows typing to start textbox editing.  A value of -1 means that no characters were typed.</param>
        /// <param name="bEditComplete">True if the the cell value should update because it is no longer in edit mode.</param>
        /// <returns>The control used to edit the cell value.</returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TextBox tb = new TextBox();

            // Tag the control so we can pass the value to accept edit.
            tb.Bounds = new Rectangle();  // This is used by caller in GetPreferredSize and OnBoundsChanged.
            // The cell value is carried in the Tag, because AcceptEdit reads it from there instead
            // of from the text box.
            tb.Tag = node.CellValues[nColumnIndex];
            // Editing completes at once, so AcceptEdit runs without the text box ever being used
            // for input.
            bEditComplete = true;   // This field doesn't really have a state that needs editing.
            return tb;
        }


        /// <summary>
        /// Called when one-click editing is enabled and that the user clicked this cell.
        /// </summary>
        /// <param name="node">The node of the cell being edited.</param>
        /// <param name="nColumnIndex">The model column index to edit.</param>
        /// <returns>True if editing should begin because of this click.</returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;   // This field doesn't really have a state that needs editing.
        }



    }









    /// <summary>
    /// Always draws a grayed, insensitive checkbox: true appears checked and false plain. Values
    /// that are not bool are rejected by IsValidValue.
    /// </summary>
    public class OwnGrayedCheckboxTreeTableViewRenderer : SeveralCheckedStatesTreeTableViewRenderer
    {
        private int _nPreferredWidth;

        public OwnGrayedCheckboxTreeTableViewRenderer(int iPreferredWidth)
        {
            this._nPreferredWidth = iPreferredWidth;
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return this._nPreferredWidth;
        }

        protected override Image GetImageByValue(object value)
        {
            // A value that is not a bool throws here; IsValidValue filters such values only if the
            // base renderer calls it first.
            if ((bool)value)
            {
                return base.GetImageByValue(SeveralCheckedStates.CheckInsensitive);
            }
            else
            {
                return base.GetImageByValue(SeveralCheckedStates.CheckInsensitivePlain);
            }

        }

        protected override bool IsValidValue(object value)
        {
            return value is bool;
        }

    }






    public class OwnDeleteButtonTreeTableViewRendererPreferredWidth : CheckBoxTreeTableViewRenderer
    {
        private int _nPreferredWidth;

        public OwnDeleteButtonTreeTableViewRendererPreferredWidth(int iPreferredWidth)
        {
            this._nPreferredWidth = iPreferredWidth;
        }

        /// <summary>
        /// Draws a button with a caption in place of a checkbox. The cell value only decides
        /// whether anything is drawn, not how it looks.
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            object value = node.CellValues[nModelColumnIndex];

            Rectangle boundsToDraw = node.GetBounds(nModelColumnIndex, CellBoundsPortion.EntireCell);

            if (IsValidValue(value))
            {
                // Trying to center the button horizontally.
                int nButtonWidth = Math.Min(50, boundsToDraw.Width);
                Rectangle rButton = new Rectangle();
                // One pixel is kept free above and below the button.
                rButton.Height = boundsToDraw.Height - 2;
                rButton.Width = nButtonWidth;
                rButton.X = boundsToDraw.Left + (boundsToDraw.Width - nButtonWidth) / 2;
                rButton.Y = boundsToDraw.Top + 1;
                ControlPaint.DrawButton(g, rButton, ButtonState.Normal);


                System.Drawing.Brush brush = new SolidBrush(Color.Black);

                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;

                // The caption is centred over the whole cell rather than the button rectangle;
                // both share the same centre as long as the cell is wider than 50 pixels.
                g.DrawString(Strings.FontSettings_OK, view.Font, brush, boundsToDraw, sf);
            }

        }


        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return this._nPreferredWidth;
        }

    }









    public class OwnLabelTreeTableViewRendererPreferredWidth : LabelTreeTableViewRenderer
    {
        private int _nPreferredWidth;

        public OwnLabelTreeTableViewRendererPreferredWidth(int nPreferredWidth, bool bPathEllipses)
            : base(bPathEllipses)
        {
            this._nPreferredWidth = nPreferredWidth;
        }

        /// <summary>
        /// Fixed width regardless of content, so long font names are cut off at the width given to
        /// the constructor.
        /// </summary>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return this._nPreferredWidth;
        }

    }
}

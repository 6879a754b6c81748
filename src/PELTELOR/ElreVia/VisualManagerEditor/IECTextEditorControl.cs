/*
 * Hosts a single-line IEC text editor, created by the environment, in place of a designer
 * placeholder text box, next to a button that opens the input assistant. InitializeIntellisense
 * must run before the editor exists. Until it has run, Text reads as empty and ignores writes, and
 * Focus, SelectAll and SetCursorToEnd expect the editor to be there. After that, typed text, the
 * assistant's selection and IntelliSense requests all go to the hosted editor. IntelliSense
 * requests come back through a callback that builds item lists from the categories, project handle
 * and application guid stored at initialization. InputAssistantButtonInfo is a small read-only
 * holder of an editor, a project handle and an application guid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
  ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
  //
  //
  /// \brief  Contains one line icon text editor control and a button which opens input assistant a tree control on demand.
  /// \ingroup visual
  //
  public class SingleLineIECTextEditorControl : UserControl, ISuppressStandardControlHandling
  {
    #region Constructor / Destructor

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief constructor
    //
    public SingleLineIECTextEditorControl()
    {
      InitializeComponent();

      // Wiring this in the constructor keeps the hosted editor's visibility in step with Enabled
      // for the life of the control.
      EnabledChanged += new EventHandler(SingleLineIECTextEditorControl_EnabledChanged);
    }

    #endregion

    #region interface ISuppressStandardControlHandling

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief implements ISuppressStandardControlHandling.HandleStandardCommandByView
    //
    public bool HandleStandardCommandByView(Guid gdStandardCommand)
    {
      // Returns true only for undo and redo, which claims those two standard commands for this
      // view. Every other command guid returns false.
      if (gdStandardCommand == Guids.EditUndo ||
          gdStandardCommand == Guids.EditRedo
          )
        return true;

      return false;
    }

    #endregion

    #region Private/Public functions

    private void SingleLineIECTextEditorControl_EnabledChanged(object sender, EventArgs e)
    {
      // When enabled, the editor is shown and the border box is set to white. When disabled, only
      // the editor is hidden, so the border text box behind it is what remains visible; its back
      // color is not changed on this path.
      if (Enabled)
      {
        if (_iecTextEditor != null)
          _iecTextEditor.Control.Visible = true;

        if (_tbBorder != null)
          _tbBorder.BackColor = Color.White;
      }
      else
      {
        if (_iecTextEditor != null)
        {
          _iecTextEditor.Control.Visible = false;
        }
      }
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief used by the editor
    //
    internal void AttachEventHandler(EventHandler eventHandler)
    {
      // Subscribes only when the editor implements ISingleLineIECTextEditor3. If it does not, or
      // if InitializeIntellisense has not created it yet (null fails the is test), the handler is
      // silently not attached.
      if (_iecTextEditor is ISingleLineIECTextEditor3)
        ((ISingleLineIECTextEditor3)_iecTextEditor).TextChanged += new EventHandler(eventHandler);
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief see Control.OnLoad
    //
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief see Control.Dispose, but does not need to be called
    //
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief Initializes the IEC text editor
    //
    internal void InitializeIntellisense(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intelliSenseCategories, string stDefaultText)
    {
      // The null guard makes every call after the first a no-op, so the categories, handle, guid
      // and default text passed in later calls are ignored.
      if (_iecTextEditor == null)
      {
        _intelliSenseCategories = intelliSenseCategories;

        _iecTextEditor = APEnvironment.CreateSingleLineIECTextEditor();
        _iecTextEditor.InputAssistantCategories = inputAssistantCategories;
        _iecTextEditor.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(EditorIntelliSenseItemsCallback));
        // Turning AcceptsTab off lets the Tab key move focus on to the button rather than being
        // taken by the editor.
        if (_iecTextEditor is ISingleLineIECTextEditor6)
          ((ISingleLineIECTextEditor6)_iecTextEditor).AcceptsTab = false;

        ISingleLineIECTextEditor7 slte7 = _iecTextEditor as ISingleLineIECTextEditor7;
        if (slte7 != null)
        {
          // Passes this control as the editor's suppression handler, so the editor consults
          // HandleStandardCommandByView above. The cue text is set only for a non-empty default
          // text.
          slte7.SupppressStandardControlHandling = this;
          if (!string.IsNullOrEmpty(stDefaultText))
            slte7.CueText = stDefaultText;
        }

        // position of the editor
        Rectangle r = new Rectangle(_tbIecTextEditorPlaceholder.Bounds.X + 2, _tbIecTextEditorPlaceholder.Bounds.Y + 2, _tbIecTextEditorPlaceholder.Bounds.Width - 4, _tbIecTextEditorPlaceholder.Bounds.Height - 4);
        // The editor is inset 2 pixels on every side of the placeholder. For example, a
        // placeholder at (10,5) sized 100x20 gives an editor at (12,7) sized 96x16, which leaves a
        // 2-pixel ring of the border box showing.
        _iecTextEditor.Bounds = r;

        // Copies the text and colors set on the placeholder in the designer, so the replacement
        // looks the same as the box it stands in for.
        _iecTextEditor.Text = _tbIecTextEditorPlaceholder.Text;
        _iecTextEditor.Font = _tbIecTextEditorPlaceholder.Font;
        _iecTextEditor.ForeColor = _tbIecTextEditorPlaceholder.ForeColor;
        _iecTextEditor.BackColor = _tbIecTextEditorPlaceholder.BackColor;

        if (_btLaunchInputAssistant != null)
        {
          _btLaunchInputAssistant.FlatStyle = FlatStyle.Standard;
          _btLaunchInputAssistant.Text = "...";
          _btLaunchInputAssistant.Click += new System.EventHandler(this.OnButtonClick);
        }

        // Sets the tab order: the editor comes first and the button second.
        _iecTextEditor.Control.TabIndex = 0;
        _btLaunchInputAssistant.TabIndex = 1;

        // InitializeComponent adds the placeholder to this control, so the editor takes the
        // placeholder's slot in the same parent. The placeholder is then removed and is never
        // shown.
        _tbIecTextEditorPlaceholder.Parent.Controls.Add(_iecTextEditor.Control); // to the tab page for example
        _tbIecTextEditorPlaceholder.Parent.Controls.Remove(_tbIecTextEditorPlaceholder);

        // Bringing the editor to the front keeps it above the border text box, which it overlaps
        // except at the 2-pixel margin.
        _iecTextEditor.Control.BringToFront();

        // The removed placeholder still holds its bounds, so the border box takes its full
        // rectangle and frames the inset editor.
        _tbBorder.Bounds = _tbIecTextEditorPlaceholder.Bounds;

        // The handle and guid are stored for later use by OnButtonClick and the IntelliSense
        // callback.
        _iProjectHandle = iProjectHandle;
        _applObjectGuid = applObjectGuid;

        _bIntellisenseInitialized = true;
      }
    }

    private void OnButtonClick(Object sender, EventArgs e)
    {
      // The assistant opens only for a non-negative project handle and while a primary project is
      // loaded. Otherwise the click does nothing.
      if ((0 <= _iProjectHandle) && (APEnvironment.Engine.Projects.PrimaryProject != null))
      {
        int iProjectHandle = _iProjectHandle;

        IInputAssistantService inputAssistant = APEnvironment.CreateInputAssistantService();
        if (inputAssistant != null)
        {

          // The clicked button is passed as the owner window. A null result leaves the text
          // unchanged. Any other result replaces the whole text through the Text setter and puts
          // the caret after it. Focus goes back to the editor in both cases.
          string stSelection = (string)inputAssistant.Invoke(_iecTextEditor.InputAssistantCategories, null, null, null, null, null,
            iProjectHandle, _applObjectGuid, (IWin32Window)sender);

          if (stSelection != null)
          {
            Text = stSelection;
            _iecTextEditor.Select(Text.Length, 0); // start selection at the end of a text
          }

          _iecTextEditor.Control.Focus();
        }
      }
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    /// <summary>IDE(InitializeComponent)</summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SingleLineIECTextEditorControl));
      this._toolTip = new System.Windows.Forms.ToolTip(this.components);
      this._tbIecTextEditorPlaceholder = new System.Windows.Forms.TextBox();
      this._btLaunchInputAssistant = new System.Windows.Forms.Button();
      this._tbBorder = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // _tbIecTextEditorPlaceholder
      // 
      resources.ApplyResources(this._tbIecTextEditorPlaceholder, "_tbIecTextEditorPlaceholder");
      this._tbIecTextEditorPlaceholder.Name = "_tbIecTextEditorPlaceholder";
      // 
      // _btLaunchInputAssistant
      // 
      resources.ApplyResources(this._btLaunchInputAssistant, "_btLaunchInputAssistant");
      this._btLaunchInputAssistant.Name = "_btLaunchInputAssistant";
      this._btLaunchInputAssistant.UseVisualStyleBackColor = true;
      // 
      // _tbBorder
      // 
      resources.ApplyResources(this._tbBorder, "_tbBorder");
      this._tbBorder.Name = "_tbBorder";
      // 
      // SingleLineIECTextEditorControl
      // 
      this.Controls.Add(this._tbIecTextEditorPlaceholder);
      this.Controls.Add(this._btLaunchInputAssistant);
      this.Controls.Add(this._tbBorder);
      resources.ApplyResources(this, "$this");
      this.Name = "SingleLineIECTextEditorControl";
      this.ResumeLayout(false);
      this.PerformLayout();

    } //  InitializeComponent

    #endregion

    #region control relevant public properties

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief implements Control.Text
    //
    public override string Text
    {
      get
      {
        // Before the editor exists, the getter returns an empty string rather than null.
        string stText = String.Empty;

        if (_iecTextEditor != null)
        {
          stText = _iecTextEditor.Text;
        }

        return stText;
      }
      set
      {
        // Null is stored as an empty string. Exceptions thrown by the editor are swallowed, and
        // before initialization the value is dropped.
        try
        {
          if (_iecTextEditor != null)
          {
            if (value == null)
              _iecTextEditor.Text = String.Empty;
            else
              _iecTextEditor.Text = value;
          }
        }
        catch
        {
        }
      }
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief put input focus in the text editor and set a selection
    //
    internal void Focus(short sPositionOffset, int iLength)
    {
      // Expects InitializeIntellisense to have run, since the editor's control is used directly.
      // The offset is widened from short to int for Select.
      _iecTextEditor.Control.Focus();
      Select(sPositionOffset, iLength);
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief selects the complete string
    //
    public void SelectAll()
    {
      _iecTextEditor.SelectAll();
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief selects a portion of text 
    //
    internal void Select(int nStart, int nLength)
    {
      // avoid RTE's in iec text editor
      try
      {
        int nLengthOfTxt = _iecTextEditor.Text.Length;

        // A range that runs past the text selects everything instead. For example, with a text
        // length of 10, Select(8,5) gives 13 > 10, so all text is selected. Negative values are
        // not checked here; any exception from the editor is swallowed.
        if (nStart + nLength <= nLengthOfTxt)
        {
          _iecTextEditor.Select(nStart, nLength);
        }
        else
        {
          _iecTextEditor.SelectAll();
        }
      }
      catch
      {
      }
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief moves the cursor to the end of the text
    //
    internal void SetCursorToEnd()
    {
      int nLength = _iecTextEditor.Text.Length;
      // A zero-length selection at the text's length puts the caret after the last character.
      _iecTextEditor.Select(nLength, 0);
    }

    #endregion

    #region ElreVia.NET Event Handling

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief called when the editor requires intellisense data.
    //
    private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
    {
      // All outputs start as null or false, so when the builder finds no items the editor receives
      // null arrays.
      bIncludeKeywordsIfAppropriate = false;

      icons = null;
      texts = null;
      descriptions = null;

      IIntelliSenseBuilder iib = APEnvironment.CreateIntelliSenseBuilder();
      // Uses the IntelliSense categories stored at initialization, not the input assistant
      // categories given to the editor.
      iib.Categories = _intelliSenseCategories;
      IInputAssistantItem[] inputAssistantItems = iib.GetItems(stAccessPath, _iProjectHandle, _applObjectGuid);
      if (inputAssistantItems != null)
      {
        List<Icon> iconList = new List<Icon>(inputAssistantItems.Length);
        List<string> textList = new List<string>(inputAssistantItems.Length);
        List<string> descriptionList = new List<string>(inputAssistantItems.Length);
        // Fills three parallel lists of the same length and order. The description is empty when
        // an item is not an IInputAssistantItem2 or its comment is null.
        for (int iIndex = 0; iIndex < inputAssistantItems.Length; iIndex++)
        {
          iconList.Add(inputAssistantItems[iIndex].Icon);
          textList.Add(inputAssistantItems[iIndex].Name);
          string stComment = String.Empty;
          IInputAssistantItem2 ia2 = inputAssistantItems[iIndex] as IInputAssistantItem2;
          if (ia2 != null && ia2.Comment != null)
            stComment = ia2.Comment;
          descriptionList.Add(stComment);
        }
        icons = iconList.ToArray();
        texts = textList.ToArray();
        descriptions = descriptionList.ToArray();
      }
    }

    #endregion

    //--- variables section ------------------------------------------------------------------------
    #region variables section

    private bool _bIntellisenseInitialized;
    /// <summary>
    /// Null until InitializeIntellisense runs, and set only once.
    /// </summary>
    private ISingleLineIECTextEditor _iecTextEditor;
    private int _iProjectHandle;
    private Guid _applObjectGuid;
    private IInputAssistantCategory[] _intelliSenseCategories;

    private System.Windows.Forms.ToolTip _toolTip;
    private System.Windows.Forms.TextBox _tbIecTextEditorPlaceholder;
    private System.Windows.Forms.Button _btLaunchInputAssistant;
    private System.Windows.Forms.TextBox _tbBorder;
    private System.ComponentModel.IContainer components;

    internal const int BUTTON_WIDTH = 23;
    internal const int BUTTON_SPACE = 6;

    /// <summary>
    /// Becomes true once InitializeIntellisense has finished creating and placing the editor, and
    /// never goes back to false.
    /// </summary>
    internal bool IntellisenseInitialized
    {
      get { return this._bIntellisenseInitialized; }
    }
    
    #endregion
  } // SingleLineIECTextEditorControl

  /// <summary>
  /// Immutable bundle of an editor, a project handle and an application guid. The constructor
  /// rejects a null editor; the other two values are stored unchecked.
  /// </summary>
  internal sealed class InputAssistantButtonInfo
  {
    #region constructors

    public InputAssistantButtonInfo(ISingleLineIECTextEditor ed, int nProjectHandle, Guid gdApp)
    {
      if (ed == null)
        throw new ArgumentNullException("ed");

      _ed = ed;
      _gdApp = gdApp;
      _nProjectHandle = nProjectHandle;
    }

    #endregion

    #region properties

    public ISingleLineIECTextEditor SingleLineTextEditor
    {
      get { return _ed; }
    }

    public Guid ApplicationGuid
    {
      get { return _gdApp; }
    }

    public int ProjectHandle
    {
      get { return _nProjectHandle; }
    }

    #endregion

    #region variables section

    private int _nProjectHandle;
    private Guid _gdApp;
    private ISingleLineIECTextEditor _ed;

    #endregion

  }
}

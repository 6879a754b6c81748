/*
 * Draws and edits the language cells of the fonts table. GenericLanguagageSettingsRenderer is
 * installed per language column and on each draw picks a concrete renderer by the model node's
 * type: a float renderer for the size factor row and an index-to-name renderer for the font row.
 * Both get a deleted look when the drawn column equals the blacklist index. FloatValueViewRenderer
 * does the painting, filling the cell and drawing the converted text, in red for the deleted look.
 * FloatValueViewEditor parses typed size factors with the invariant culture.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;

using ControlsEx = PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts
{
  public class GenericLanguagageSettingsRenderer : ControlsEx.ITreeTableViewRenderer
  {
    /// <summary>
    /// Static, so all instances share it; DrawCell replaces it with the renderer chosen for the
    /// current node on every call.
    /// </summary>
    private static ControlsEx.ITreeTableViewRenderer _renderer = PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString;
    /// <summary>
    /// Holds the font list passed to this renderer's constructor.
    /// </summary>
    private LList<string> _items = new LList<string>();
    /// <summary>
    /// Column index drawn with the deleted look; -1 means none.
    /// </summary>
    private int _ColumIndexBlackList;

    public GenericLanguagageSettingsRenderer(LList<string> targetFonts, int ColumIndex)
    {
      _items = targetFonts;
      _ColumIndexBlackList = ColumIndex;
      
    }

    public void DrawCell(ControlsEx.TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null)
      {
        throw new ArgumentNullException("node");
      }

      ControlsEx.TreeTableView view = node.View;
      ControlsEx.ITreeTableNode modelNode = view.GetModelNode(node);

      if (view == null)
      {
        throw new ArgumentException("The node is not associated with a view.");
      }
      if (modelNode == null)
      {
        throw new ArgumentException("The node is not associated with a model node.");
      }

      // A new renderer is built for each cell drawn.
      _renderer = GetRendererFromTreeTableNode(modelNode, nColumnIndex);
      if (_renderer == null)
      {
        _renderer = PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString;
      }

      _renderer.DrawCell(node, nColumnIndex, g);
    }

    public Rectangle GetEditableArea(ControlsEx.TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null)
      {
        throw new ArgumentNullException("node");
      }
      return node.GetBounds(nColumnIndex, ControlsEx.CellBoundsPortion.InnerContent);
    }

    public int GetPreferredWidth(ControlsEx.TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      return 150;
    }

    public string GetStringRepresentation(ControlsEx.TreeTableViewNode node, int nColumnIndex)
    {
      return "";
    }

    private ControlsEx.ITreeTableViewRenderer GetRendererFromTreeTableNode(ControlsEx.ITreeTableNode node, int nColumnIndex)
    {
      ControlsEx.ITreeTableViewRenderer renderer = null;
      bool bDeletedLook = false;
      // For example, a renderer created for column 3 gives the deleted look only when column 3 is
      // drawn; one created with -1 never does.
      if (nColumnIndex == _ColumIndexBlackList)
      {
        bDeletedLook = true;
      }

      if (node is FontsEditorNodeSizeFaktor)
      {
        renderer = new FloatValueViewRenderer(bDeletedLook);
      }
      else if (node is FontsEditorNodeFontname)
      {
        renderer = new FixedChoiceFontnamesViewRenderer(_items, bDeletedLook);
      }
      else
      {
        renderer = PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString;
      }
      return renderer;
    }
  }

  public class FixedChoiceFontnamesViewRenderer : FloatValueViewRenderer
  {
    private LList<object> _items = new LList<object>();

    public FixedChoiceFontnamesViewRenderer(LList<string> items, bool bDeletedLook)
      : base(bDeletedLook)
    {
      // Copies the names into a list of its own, so later changes to the source list do not reach
      // this renderer.
      _items.Capacity = items.Count;
      foreach (object item in items)
      {
        _items.Add(item);
      }
    }

    /// <summary>
    /// Converts an int to the string representation.
    /// </summary>
    /// <param name="value">Contains the current node value.</param>
    /// <returns>
    /// Returns the string representation that is selected, or null if the
    /// node value is out of range.
    /// </returns>
    protected override string ConvertToString(object value)
    {
      // The cell value is an index into the names. With five names, 2 shows the third name, while
      // -1 or 5 gives null, and DrawCell then draws nothing, not even the background.
      if (value is Int32 && (Int32)value >= 0 && (Int32)value < _items.Count)
      {
        return base.ConvertToString(_items[(Int32)value]);
      }
      return null;
    }
  }

  public class LabelOwnColumnSizeViewRenderer : ControlsEx.LabelTreeTableViewRenderer
  {
    public LabelOwnColumnSizeViewRenderer(bool bPathEllipses)
      : base(bPathEllipses)
    {

    }

    public override int GetPreferredWidth(ControlsEx.TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      return 150;
    }

  }

  public class FloatValueViewRenderer : PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer
  {

    /// <summary>
    /// Longest text drawn; 0x1000 is 4096 characters, and anything beyond that is cut off.
    /// </summary>
    private static readonly int MAX_STRING_LENGTH = 0x1000;
    private bool _bDeletedLook;

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public FloatValueViewRenderer(bool bDeletedLook) : base(false)
    {
      _bDeletedLook = bDeletedLook;
    }

    #region implementation of TreeViewRenderer

    public override void DrawCell(ControlsEx.TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null)
      {
        throw new ArgumentNullException("node");
      }
      if (g == null)
      {
        throw new ArgumentNullException("g");
      }

      ControlsEx.TreeTableView view = node.View;
      if (view == null)
      {
        throw new ArgumentException("The node is not associated with a view.");
      }

      string text = ConvertToString(node.CellValues[nColumnIndex]);
      if (text == null)
      {
        return;
      }
      // Line breaks become two spaces, so multi-line text stays on one line of the cell.
      text = text.Replace("\r\n", "  ");
      text = text.Replace("\r", "  ");
      text = text.Replace("\n", "  ");

      StringFormat format = GetStringFormat(view, nColumnIndex);
      Rectangle bounds = node.GetBounds(nColumnIndex, ControlsEx.CellBoundsPortion.InnerContent);
      // Left inset of 2; the width shrinks by the same amount, so the right edge stays where it
      // was.
      bounds.X += 2;
      bounds.Width -= 2;
      using (Brush backColor = GetBackColorBrush(node, nColumnIndex))
      {
        g.FillRectangle(backColor, bounds);
      }
      using (Brush foreColor = GetForeColorBrush(node, nColumnIndex))
      {
        using (Font font = new Font(((Control)view).Font, GetFontStyle(node, nColumnIndex)))
        {
          Brush Brush2Use;

          // The deleted look replaces the row's normal foreground colour with red; the foreColor
          // brush is still created and disposed.
          if (_bDeletedLook)
          {
            Brush2Use = Brushes.Red;
          }
          else
          {
            Brush2Use = foreColor;
          }

          if (text.Length > MAX_STRING_LENGTH)
          {
            text = text.Substring(0, MAX_STRING_LENGTH);
          }

          g.DrawString(text, font, Brush2Use, bounds, format);
        }
      }
    }

    protected override string ConvertToString(object value)
    {
      if (value != null)
      {
        if (value is float)
        {
          // The invariant culture keeps the decimal point, so 1.5f shows as "1.5" under any system
          // locale.
          return ((float)value).ToString(NumberFormatInfo.InvariantInfo);
        }
        else
        {
          return value.ToString();
        }
      }
      else
      {
        return null;
      }
    }

    #endregion
  }

  public class FloatValueViewEditor : PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor
  {
    #region Konstruktoren und Destruktoren

    public FloatValueViewEditor()
    {
    }

    #endregion
    protected override object ConvertFromString(string stText, Type type)
    {
      if (stText != null)
      {
        // The target type is ignored and a float is returned; text that is not a number, such as
        // "abc", throws FormatException.
        return Single.Parse(stText, NumberFormatInfo.InvariantInfo);
      }
      else
      {
        return null;
      }
    }

    protected override string ConvertToString(object value)
    {
      if (value != null)
      {
        if (value is float)
        {
          return ((float)value).ToString(NumberFormatInfo.InvariantInfo);
        }
        else
        {
          return value.ToString();
        }
      }
      else
      {
        return null;
      }
    }
  }
}

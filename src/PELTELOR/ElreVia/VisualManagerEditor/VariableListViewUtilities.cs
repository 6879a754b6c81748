/*
 * Helpers for the variable list tree views of the visual manager editor. They decide which
 * visualization nodes stay hidden, paint a yellow highlight behind the first filter match in a
 * cell, open the editor of a double-clicked node's visualization at its element, and expand or
 * deselect tree nodes. The members keep no state of their own, and each call reads the object
 * manager, engine or tree passed in.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualManagerEditor
{

  #region Helper methods

  internal static class VariableListViewUtilities
  {
    #region Members

    public const int VariableViewMaximumNumberNodes = 1000;
    /// <summary>
    /// Hidden only when the stub's visual property is an IVisualProperty3 flagged Internal, a
    /// primary project is open, and the stub belongs to a project other than the primary one; a
    /// null stub is never hidden.
    /// </summary>
    public static bool IsHiddenInternalVisualization(IMetaObjectStub mos)
    {
      if (mos != null)
      {
        if (APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).GetProperty(Guids.VisualProperty) is IVisualProperty3 vp3 &&
            APEnvironment.Engine.Projects.PrimaryProject != null && vp3.Internal)
        {
          if (mos.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
            return true;
        }
      }
      return false;
    }
      
    public static bool IsHiddenNode(IVisualizationVariableInfo vvi)
    {
      return vvi.HideNode || IsHiddenInternalVisualization(vvi.VisualizationMetaObjectStub);
    }

    /// <summary>
    /// Specifies the global editor positions
    /// </summary>
    public enum GeneralEditorPosition
    {
      Filter
    }
    #endregion

    #region Handle filter
    internal static void HighlightText(string text, string highlight, Rectangle bounds, Font font, Graphics g)
    {
      if (String.IsNullOrEmpty(highlight) || String.IsNullOrEmpty(text) || bounds.IsEmpty || font == null || g == null)
        return;
      // Only the first match, compared case-insensitively, is highlighted. For example, text
      // "MotorSpeed" with filter "speed" gives index 5, so "Motor" sets the offset and "Speed"
      // sets the width.
      var index = text.IndexOf(highlight, StringComparison.OrdinalIgnoreCase);
      if (index >= 0)
      {string first = text.Substring(0, index);
        string second = text.Substring(index, highlight.Length);

        // Each piece is measured between "<" and ">" and the width of "<>" alone is subtracted,
        // leaving the piece's own width.
        int x1 = (TextRenderer.MeasureText(@"<" + first + ">", font).Width -
                  TextRenderer.MeasureText("<" + ">", font).Width);
        int width = (TextRenderer.MeasureText(@"<" + second + ">", font).Width -
                     TextRenderer.MeasureText("<" + ">", font).Width);

        // A match starting past the cell's right edge draws nothing, and one running past it is
        // cut at the edge.
        if (x1 > bounds.Width)
          return;
        if (x1 + width > bounds.Width)
          width = bounds.Width - x1;

        g.FillRectangle(Brushes.Yellow, new Rectangle(bounds.X + x1, bounds.Y, width, bounds.Height));
      }
    }

    internal static IVisualManagerObject GetVisuManagerObject(int projectHandle, Guid visualManagerGuid)
    {
        // Null when the object does not exist or is not a visual manager object.
        return APEnvironment.ObjectMgr.ExistsObject(projectHandle, visualManagerGuid)
            ? APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, visualManagerGuid)?.Object as IVisualManagerObject
            : null;
    }

    internal static bool UseIntegratedVisualization(int projectHandle, Guid apGuid)
    {
      return APEnvironment.CreateVisualInformationService().UsesIntegratedVisualization(projectHandle, apGuid);
    }

    #endregion

    public static void OnTtvDoubleClicked(object sender, TreeTableViewMouseEventArgs args)
    {
      var modelNode = (VariableListNodeBase)args?.Node?.View?.GetModelNode(args.Node);
      var mos = modelNode?.VisualizationVariableInfo?.VisualizationMetaObjectStub;
      if (mos != null)
      {
        // The editor is opened for every stub found, but a position is selected only for variables
        // that have a parent.
        var view = APEnvironment.Engine.Frame.OpenEditorView(mos, Guid.Empty, "");

        if (modelNode.VisualizationVariableInfo.Parent != null)
        {
          var position = APEnvironment.CreateVisualSourcePosition();
          if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
          {
            // A non-negative element id selects that element by number; otherwise the hotkey
            // position is used, as it is for visual manager objects, while other object types keep
            // the default position.
            if (modelNode.VisualizationVariableInfo.ElementId >= 0)
            {
              position.SetElementName(true);
              position.SetElementNumber((short)modelNode.VisualizationVariableInfo.ElementId);
            }
            else
            {
              position.HotkeyPosition = true;
            }
          }
          else if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType))
          {
            position.HotkeyPosition = true;
          }
          view.Select(position.Position, 0);
        }
      }
    }

    
    /// <summary>
    /// Expands node, then follows idxStack from index deep+1 on, each entry naming the child to
    /// descend into, and returns the last node reached; it stops early when the stack ends or a
    /// child index is out of range. With idxStack {0,2,1} and deep 0, it expands the root, then its
    /// child 2, then that node's child 1, and returns the last one.
    /// </summary>
    internal static TreeTableViewNode NodeExpandVisitor(int[] idxStack, int deep, TreeTableViewNode node)
    {
      node.Expand();
      ++deep;

      if (idxStack.Length > deep && node.Nodes.Count >= idxStack[deep] + 1)
        return NodeExpandVisitor(idxStack, deep, node.Nodes[idxStack[deep]]);
      return node;
    }

    /// <summary>
    /// A null view is ignored; otherwise Selected is cleared on each node in ttv.Nodes.
    /// </summary>
    internal static void RemoveSelection(TreeTableView ttv)
    {
      if (ttv == null) return;
      foreach (TreeTableViewNode node in ttv.Nodes)
        node.Selected = false;
    }

  }
  #endregion
}

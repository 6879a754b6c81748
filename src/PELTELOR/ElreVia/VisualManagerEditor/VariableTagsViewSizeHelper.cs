/*
 * Remembers the variable tags view's size and column widths in static properties, so they carry
 * over between view instances. StorageColumnsWidth records the current widths,
 * RestorageColumnsWidth writes them back, and ResizeColumnsWidth stretches column 0 over the
 * remaining width. Column 0 holds the visualization path, 1 the element id, 2 the variable name,
 * and 3 and 4 the tags.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
  internal abstract class VariableTagsViewSizeHelper
  {
    private static int ColumnWidthElementId { get; set; } = 80;
    private static int ColumnWidthVariableName { get; set; } = 250;
    private static int ColumnWidthTags { get; set; } = 60;
    private static int ColumnWidthAllTags { get; set; } = 60;
    private static int ColumnWidthVisualizationPath { get; set; } = 380;
    private const int DefaultMinColumnWidthVisualizationPath = 380;
    
    /// <summary>
    /// True while RestorageColumnsWidth runs, so StorageColumnsWidth calls made meanwhile do not
    /// save a half-restored set of widths.
    /// </summary>
    private static bool _onStorage = false;

    public static Size ViewSize { get; set; } = new Size(1110, 580);

    public static void RestorageColumnsWidth(TreeTableView ttv, bool init)
    {
      _onStorage = true;
      ttv.Columns2[1].Width = ColumnWidthElementId;
      ttv.Columns2[3].Width = ColumnWidthTags;
      ttv.Columns2[4].Width = ColumnWidthAllTags;
      ttv.Columns2[2].Width = ColumnWidthVariableName;
      
      // On init, column 0 is sized to fill the view instead of taking the stored width.
      if (init)
      {
        ResizeColumnsWidth(ttv);
      }
      else
      {
        ttv.Columns2[0].Width = ColumnWidthVisualizationPath;
      }
      _onStorage = false;
    }

    public static void ResizeColumnsWidth(TreeTableView ttv)
    {
      // Column 0 gets what remains after the scroll bar, two 3D borders and the other four
      // columns, but never less than 380. With width 1110, a 17-pixel scroll bar, 2-pixel borders
      // and default widths, this gives 1110-17-4-80-250-60-60 = 639.
      ttv.Columns2[0].Width = Math.Max(DefaultMinColumnWidthVisualizationPath, ttv.Width - SystemInformation.VerticalScrollBarWidth - 2 * SystemInformation.Border3DSize.Width - ttv.Columns2[1].Width - ttv.Columns2[3].Width - ttv.Columns2[4].Width - ttv.Columns2[2].Width);
      ColumnWidthVisualizationPath = ttv.Columns2[0].Width;
    }
    public static void StorageColumnsWidth(TreeTableView ttv, Size size)
    {
      if (_onStorage == false)
      {
        ViewSize = size;
        ColumnWidthElementId = ttv.Columns2[1].Width;
        ColumnWidthTags = ttv.Columns2[3].Width;
        ColumnWidthAllTags = ttv.Columns2[4].Width;
        ColumnWidthVariableName = ttv.Columns2[2].Width;
        ColumnWidthVisualizationPath = ttv.Columns2[0].Width;
      }
    }
  }
}

/*
 * Keeps one static focus flag, set true by ViewGotFocus and false by ViewLostFocus, shared by
 * every view wired to these handlers.
 */
using System;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
  abstract class VariableTagsViewFocusHelper
  {
    public static bool OnFocus { get; set; } = false;
    
    public static void ViewGotFocus(object sender, EventArgs e)
    {
      OnFocus = true;
    }
    
    public static void ViewLostFocus(object sender, EventArgs e)
    {
      OnFocus = false;
    }
  }
}

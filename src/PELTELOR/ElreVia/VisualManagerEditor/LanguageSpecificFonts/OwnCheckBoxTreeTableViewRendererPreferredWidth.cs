/*
 * Subclasses the check-box tree table renderer so that every cell reports one fixed preferred
 * width, which is set when the renderer is constructed.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts
{
    public class OwnCheckBoxTreeTableViewRendererPreferredWidth : CheckBoxTreeTableViewRenderer
    {
        private int _nPreferredWidth;

        public OwnCheckBoxTreeTableViewRendererPreferredWidth(int iPreferredWidth)
        {
            _nPreferredWidth = iPreferredWidth;
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // The node, column and graphics arguments are ignored, so the reported width does not
            // depend on cell content.
            return _nPreferredWidth;
        }
  }
}

/*
 * Prints a visual manager object by turning it into a generic diff tree and handing page drawing
 * to a node painter created by the environment.
 */
using System;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Printing;
using System.Drawing;
namespace PELTELOR.ElreVia.VisualManagerEditor.Print
{
    internal class VisualManagerPrintPainter : IPrintPainter
    {
        internal VisualManagerPrintPainter(IVisualManagerObject vmo,Font font)
        {
            if (vmo == null)
                throw new ArgumentNullException("vmo");

            // Both content providers wrap the same object, so the tree is built from vmo alone
            // rather than from two differing versions.
            VisualManagerDiffContentProvider dcp = new VisualManagerDiffContentProvider(
                new VisualManagerObjectComparer.DirectObjectProvider(vmo),
                new VisualManagerObjectComparer.DirectObjectProvider(vmo));

            IDiffGenericNode node = dcp.GetTree(vmo, null);
            _nodePainter = APEnvironment.CreateDiffGenericNodePainter();
            _nodePainter.Initialize(node,font);
        }
        #region IPrintPainter Members

        public bool PrintPage(System.Drawing.Graphics g, System.Drawing.Rectangle pageRect, out int nConsumedHeight)
        {
            // Resets the consumed height, then passes it by reference to the node painter; the
            // returned value is the painter's own result, stored inverted in _bAllNodesPainted, so
            // a false result marks every node as printed.
            nConsumedHeight=0;
            _bAllNodesPainted=!_nodePainter.PrintPage(g,pageRect,ref nConsumedHeight);
            return !_bAllNodesPainted;

        }

        IDiffGenericNodePrintPainter _nodePainter;
        bool _bAllNodesPainted;
        #endregion
    }
}

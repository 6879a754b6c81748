// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Printing that the plug-in calls.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>A view that can be printed.</summary>
    public interface IPrintable
    {
        /// <summary>A painter of the given range (0, 0: all).</summary>
        IPrintPainter CreatePrintPainter(long nPosition, int nLength);
    }

    public interface IPrintPainter
    {
        /// <summary>Paints the next page into <paramref name="pageRect"/>; true while more pages follow.</summary>
        bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight);
    }
}

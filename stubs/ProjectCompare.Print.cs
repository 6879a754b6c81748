// Host stand-in: the host IDE's printer of a comparison node tree (IDiffGenericNodePrintPainter): the root's children
// are printed category by category, one indented line per node, over as many pages as needed.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public class DiffGenericNodePrintPainter : IDiffGenericNodePrintPainter
    {
        private class Line
        {
            public string Text;
            public Icon Icon;
            public int Depth;
        }

        private const int Indent = 20;
        private readonly List<Line> _lines = new List<Line>();
        private Font _font;
        private Font _headingFont;
        private int _next;

        /// <summary>The lines in print order ("text" or "text: value"), for inspection.</summary>
        public IEnumerable<string> LineTexts
        {
            get
            {
                foreach (Line line in _lines)
                    yield return new string(' ', 4 * line.Depth) + line.Text;
            }
        }

        /// <summary>The node is the invisible root; its text is never used.</summary>
        public void Initialize(IDiffGenericNode node, Font font)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));
            _font = font ?? SystemFonts.DefaultFont;
            _headingFont = new Font(_font, FontStyle.Bold);
            _lines.Clear();
            _next = 0;
            foreach (IDiffGenericNode child in node.ChildNodes)
                AddLines(child, 0);
        }

        public bool PrintPage(Graphics g, Rectangle pageRect, ref int nConsumedHeight)
        {
            if (g == null)
                throw new ArgumentNullException(nameof(g));
            int lineHeight = (int)Math.Ceiling(_font.GetHeight(g)) + 2;
            int y = pageRect.Top;
            while (_next < _lines.Count)
            {
                Line line = _lines[_next];
                bool heading = line.Depth == 0;
                int gap = heading && y > pageRect.Top ? lineHeight / 2 : 0;
                int needed = gap + lineHeight + (heading && _next + 1 < _lines.Count ? lineHeight : 0);
                if (y > pageRect.Top && y + needed > pageRect.Bottom)
                    break;
                y += gap;
                int x = pageRect.Left + line.Depth * Indent;
                if (line.Icon != null)
                {
                    g.DrawIcon(line.Icon, new Rectangle(x, y, lineHeight - 2, lineHeight - 2));
                    x += lineHeight;
                }
                var textRect = new RectangleF(x, y, Math.Max(0, pageRect.Right - x), lineHeight);
                g.DrawString(line.Text, heading ? _headingFont : _font, Brushes.Black, textRect);
                y += lineHeight;
                _next++;
            }
            nConsumedHeight = y - pageRect.Top;
            return _next < _lines.Count;
        }

        /// <summary>A node whose only child is a value leaf prints as one line "text: value".</summary>
        private void AddLines(IDiffGenericNode node, int depth)
        {
            IList<IDiffGenericNode> children = node.ChildNodes ?? new IDiffGenericNode[0];
            if (children.Count == 1 && children[0] is IDiffGenericNodeWithSimpleValue value && (value.ChildNodes == null || value.ChildNodes.Count == 0))
            {
                _lines.Add(new Line { Text = node.GetString() + ": " + value.GetString(), Icon = node.Icon, Depth = depth });
                return;
            }
            _lines.Add(new Line { Text = node.GetString(), Icon = node.Icon, Depth = depth });
            foreach (IDiffGenericNode child in children)
                AddLines(child, depth + 1);
        }
    }
}

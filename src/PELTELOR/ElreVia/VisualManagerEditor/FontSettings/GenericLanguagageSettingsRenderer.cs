/*
 * Draws and edits the cells of a font-settings tree table. For each cell,
 * GenericLanguagageSettingsRenderer picks a renderer from the model node's type and hands the
 * drawing to it. Size-factor nodes get FloatValueViewRenderer, font-name nodes get
 * FixedChoiceFontnamesViewRenderer built from the font list's display fonts, and all other nodes
 * get a plain label renderer. Text in the one configured column is drawn in red. NeedsTooltip and
 * GetStringRepresentation toggle a shared flag that changes the reported preferred width.
 * FloatValueViewEditor turns text into floats and back using the invariant culture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
	public class GenericLanguagageSettingsRenderer : ITreeTableViewRenderer2, ITreeTableViewRenderer
	{
		/// <summary>
		/// This field is static, so every instance shares it. DrawCell overwrites it on each call,
		/// so it holds only the renderer chosen for the most recently drawn cell.
		/// </summary>
		private static ITreeTableViewRenderer _renderer = LabelTreeTableViewRenderer.NormalString;
		/// <summary>
		/// Holds the font list passed to this renderer's constructor.
		/// </summary>
		private FontNameList _items = new FontNameList();
        /// <summary>
        /// Cells in this column get the red look. GetRendererFromTreeTableNode compares each column
        /// index against it.
        /// </summary>
        private int _ColumIndexBlackList;
        /// <summary>
        /// NeedsTooltip sets this flag and GetStringRepresentation clears it. While it is set,
        /// GetPreferredWidth reports 1 instead of 150.
        /// </summary>
        private bool _bBeforeShowTooltip = false;
		
		public GenericLanguagageSettingsRenderer(FontNameList targetFonts, int ColumIndex)
		{
			_items = targetFonts;
            _ColumIndexBlackList = ColumIndex;
		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) {
				throw new ArgumentNullException("node");
			}
            TreeTableView view = node.View;
			if (view == null) {
				throw new ArgumentException("The node is not associated with a view.");
			}
        	ITreeTableNode modelNode = view.GetModelNode(node);
			if (modelNode == null) {
				throw new ArgumentException("The node is not associated with a model node.");
			}
			// A fresh renderer is built for every drawn cell. If none comes back, the plain label
			// renderer is used instead.
			_renderer = this.GetRendererFromTreeTableNode(modelNode, nColumnIndex);
			if (_renderer == null) {
				_renderer = LabelTreeTableViewRenderer.NormalString;
			}
			_renderer.DrawCell(node, nColumnIndex, g);				
		}
		
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) {
				throw new ArgumentNullException("node");
			}
			return node.GetBounds(nColumnIndex, CellBoundsPortion.Contents);
		}

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// For example, after NeedsTooltip has run and before GetStringRepresentation runs, the
			// column reports a width of 1.
			if (_bBeforeShowTooltip)
				return 1;

			return 150;
		}
		
		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			_bBeforeShowTooltip = true;
			return false;
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			_bBeforeShowTooltip = false;

            if (node == null) 
			{
				throw new ArgumentNullException("node");
			}
            TreeTableView view = node.View;
			if (view == null) 
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			ITreeTableNode modelNode = view.GetModelNode(node);

			// An int value is an index into the font list. A value of -1 or of Count or more gives
			// an empty string rather than an exception.
			if (modelNode is FontsEditorNodeFontname)
			{
				object oValue = modelNode.GetValue(nColumnIndex);
				if (oValue is int)
				{
					if ((int)oValue >= 0 && (int)oValue < _items.Count)
						return _items[(int)oValue].ToString();
					return "";
				}
					
				string oValue2 = oValue as string;
				if (oValue2 != null)
					return oValue2;
				return "";
			}
			else if (modelNode is FontsEditorNodeSizeFaktor)
			{
				object oValue = modelNode.GetValue(nColumnIndex);
				// ToString is called without a format provider, so the text follows the current
				// culture. In a culture with a comma separator, 1.5 shows as "1,5".
				if (oValue is float)
					return ((float)oValue).ToString();
			}
			return "";
		}

		private ITreeTableViewRenderer GetRendererFromTreeTableNode(ITreeTableNode node, int nColumnIndex) 
		{
			ITreeTableViewRenderer renderer = null;

			bool bIsColumIdxForBlackList = false;
			// The flag is true only for the column given to the constructor.
			if (nColumnIndex == _ColumIndexBlackList)
				bIsColumIdxForBlackList = true;

			if (node is FontsEditorNodeSizeFaktor)
				renderer = new FloatValueViewRenderer(bIsColumIdxForBlackList);
			else if (node is FontsEditorNodeFontname)
				renderer = new FixedChoiceFontnamesViewRenderer(_items.GetDisplayFonts(), bIsColumIdxForBlackList);
			else
				renderer = LabelTreeTableViewRenderer.NormalString;
			return renderer;
		}
	}

	/// <summary>
	/// Shows a font name stored in the cell as an index into a fixed list, using the red look
	/// inherited from FloatValueViewRenderer.
	/// </summary>
	public class FixedChoiceFontnamesViewRenderer : FloatValueViewRenderer
	{
		private System.Collections.Generic.List<object> _items = new System.Collections.Generic.List<object>();
		
		/// <summary>
		/// The strings are copied into an object list so that the base ConvertToString receives an
		/// object.
		/// </summary>
		public FixedChoiceFontnamesViewRenderer(System.Collections.Generic.List<string> items, bool bDeletedLook) : base(bDeletedLook)
		{
			foreach (object item in items) 
			{
				_items.Add(item);
			}
		}
		
		/// <summary>
		/// An int value maps to the name at that index, and a string passes through unchanged.
		/// Anything else, including an out-of-range index, gives null, so DrawCell draws nothing.
		/// </summary>
		protected override string ConvertToString(object value)
		{
        	if (value is int) 
			{
				if ((int)value >= 0 && (int)value < _items.Count)
					return base.ConvertToString(_items[(int)value]);
				return null;
			}
			else 
			{
				string stringValue = value as string;
				if (stringValue != null) 
				{
					return stringValue;
				}
			}
			return null;
		}
	}

	public class LabelOwnColumnSizeViewRenderer : LabelTreeTableViewRenderer
	{
		public LabelOwnColumnSizeViewRenderer(bool bPathEllipses) :base(bPathEllipses)
		{
		}

        /// <summary>
        /// The width is a fixed 150 pixels, whatever the cell holds.
        /// </summary>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
			return 150;
        }
	}

	public class FloatValueViewRenderer : LabelTreeTableViewRenderer
	{
		private bool _bDeletedLook;

		public FloatValueViewRenderer(bool bDeletedLook)
			: base(false)
		{
			_bDeletedLook = bDeletedLook;
		}
		
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (g == null) {
				throw new ArgumentNullException("g");
			}
            TreeTableView view = node.View;
			if (view == null) {
				throw new ArgumentException("The node is not associated with a view.");
			}
			// When the text is null, nothing is drawn for the cell, not even its background.
			string stText = this.ConvertToString(node.CellValues[nColumnIndex]);
			if (stText != null)
			{
				// Replace carriage returns/new lines
				stText = stText.Replace("\r\n", "  ");
				stText = stText.Replace("\r", "  ");
				stText = stText.Replace("\n", "  ");
				
				StringFormat stringFormat = GetStringFormat(view, nColumnIndex);
				Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Contents);
				// The contents are shifted 2 pixels right and narrowed by the same amount, so the
				// right edge stays where it was.
				bounds.X += 2;
				bounds.Width -= 2;

				using (Brush backColorBrush = GetBackColorBrush(node, nColumnIndex)) 
				{
					g.FillRectangle(backColorBrush, bounds);
				}

				using (Brush hBrush = GetForeColorBrush(node, nColumnIndex)) 
				{
                    using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                    {

						Brush hFontBrush;
						// In the configured column the text is drawn in red, whatever foreground
						// brush the cell would have had.
						if (_bDeletedLook)
							hFontBrush = Brushes.Red;
						else
							hFontBrush = hBrush;
                        
                        // Text longer than 4096 characters is cut to its first 4096 before
                        // drawing.
                        if(stText.Length > MAX_STRING_LENGTH)
                            stText = stText.Substring(0,MAX_STRING_LENGTH);

						g.DrawString(stText, font, hFontBrush, bounds, stringFormat);
					}
				}
			}
		}
		
		protected override string ConvertToString(object value)
		{
        	if (value != null) 
			{
				if (value is float) 
				{
					return ((float)value).ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
				}
				else 
					return value.ToString();
			}
			return null;
		}
        private static readonly int MAX_STRING_LENGTH = 4096;
    }
	
	public class FloatValueViewEditor : TextBoxTreeTableViewEditor
	{
		public FloatValueViewEditor()
		{
		}
		
		protected override object ConvertFromString(string stText, Type type) 
		{
			// Parsing uses the invariant culture, so "2.5" gives 2.5. Text that is not a number
			// makes float.Parse throw.
			if (stText != null) 
				return float.Parse(stText,System.Globalization.NumberFormatInfo.InvariantInfo);
			return null;
		}

		protected override string ConvertToString(object value) 
		{
        	if (value != null) 
			{
				if (value is float) 
				{
					// Formatting with the invariant culture means the text shown for editing
					// parses back with ConvertFromString.
					return ((float)value).ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
				}
				else 
					return value.ToString();
			}
			return null;
		}
	}

}

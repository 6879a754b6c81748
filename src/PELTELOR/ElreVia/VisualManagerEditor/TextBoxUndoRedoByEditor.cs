using System;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
	/// <summary>
	/// Class TextBoxUndoRedoByEditor customized a standard control for standard command Undo and
	/// Redo. It redirects the undo and redo command to parent DockView.
	/// </summary>
	public class TextBoxUndoRedoByEditor : System.Windows.Forms.TextBox, PELTELOR.ElreVia.Core.Views.ISuppressStandardControlHandling
	{
        /// <summary>
        /// Designer container, created in InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Constructor.
		/// </summary>
		public TextBoxUndoRedoByEditor()
		{
			InitializeComponent();
		}

		#region Overrides

		#region ISuppressStandardControlHandling implementation
		/// <summary>
		///	Suppresses a standard command if treated by view
		/// </summary>
		/// <param name="gdStandardCommand">Guid of standard command</param>
		/// <returns>true if view takes responsibility for the standard command</returns>
		public bool HandleStandardCommandByView(System.Guid gdStandardCommand)
		{
			// Returning true for undo and redo stops the TextBox's own single-level undo, so these
			// commands go to the editor's undo stack. All other standard commands stay with the
			// control.
			if (gdStandardCommand == Guids.EditUndo || gdStandardCommand == Guids.EditRedo)
			{
				return true;
			}
			return false;
		}
		#endregion ISuppressStandardControlHandling implementation

		/// <summary>
		/// Dipose clean up any resources being used.
		/// </summary>
		/// <param name="disposing">Indicate whether resources managed and unmanaged are released or only unmanaged.</param>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not during finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base class is always disposed, and only after the owned components.
			base.Dispose( disposing );
		}
		#endregion Overrides

		#region Methods

		#region InitializeComponent
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion InitializeComponent
		#endregion Methods
	}
}

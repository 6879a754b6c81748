using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
	/// <summary>Command to switch from flatten view back to tree view</summary>
	[TypeGuid("{D15FC5A3-4CF4-4004-B76E-6F950CD9E81B}")]
	public class SwitchToTreeViewCommand : IStandardCommand
	{
		#region IStandardCommand

		/// <summary>Gets the category guid</summary>
		public Guid Category
		{
		    get { return new Guid("{A1E02DE2-F18A-4EA4-B2DC-56537264BC62}"); }
		}

		/// <summary>Gets the command name, e.g. "Save"</summary>
		public string Name
		{
		    get { return Strings.VariableListView_SwitchToTreeCmd_Text; }
		}

		/// <summary>Gets a description for command</summary>
		public string Description
		{
		    get { return Strings.VariableListView_SwitchToTreeCmd_Description; }
		}

		/// <summary>Gets a short description for command, if available</summary>
		public string ToolTipText
		{
		    get { return Strings.VariableListView_SwitchToTreeCmd_Tooltip; }
		}

		/// <summary>Gets the small (16x16 pixel) command icon</summary>
		public Icon SmallIcon
		{
		    get { return null; }
		}

		/// <summary>Gets the large (32x32 pixel) command icon</summary>
		public Icon LargeIcon
		{
		    get { return null; }
		}

		/// <summary>Gets information, if command available</summary>
		public bool Enabled
		{
		    get { return true; }
		}

		/// <summary>Gets command sequence to call command in macro file</summary>
		public string[] BatchCommand
		{
		    get { return new[] { "VariableListView", "SwitchToTreeView" }; }
		}

		/// <summary>Creates batch input arguments for command execution</summary>
		public string[] CreateBatchArguments()
		{
		    return new string[0];
		}

		/// <summary>Executes command in batch process according to arguments</summary>
		public void ExecuteBatch(string[] arguments)
		{
            // Does nothing when no variable list view is shown, so a macro can run this command at
            // any time.
            if(VariableListView.OneInstanceVisible)
                VariableListView.GetInstance.SwitchFromFlattenViewToTreeView();
		}

		/// <summary>Gets information, if command available in this context</summary>
		/// <param name="bContextMenu">true, if called for context menu</param>
		public bool IsVisible(bool bContextMenu)
		{
			// Offered only in the context menu of a visible list whose tag view has focus.
			return bContextMenu && VariableListView.OneInstanceVisible && VariableTagsViewFocusHelper.OnFocus; 
		}

		/// <summary>Called when command is added to UI</summary>
		public void AddedToUI()
		{
		}

        /// <summary>Called when command is removed from UI</summary>
        public void RemovedFromUI()
        {
        }

        #endregion IStandardCommand
	}
}

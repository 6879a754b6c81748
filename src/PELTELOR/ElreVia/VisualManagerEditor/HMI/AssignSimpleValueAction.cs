/*
 * Generic base for undo actions that swap one value. The constructor stores the new and old value,
 * and redo and undo both go through DoAssign. DoAssign fetches the editor's modifiable HMI object,
 * calls the subclass Assign hook and then RefreshEditor. The extension variant first narrows the
 * object to interface X.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.LibraryManagerObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
	public abstract class AssignSimpleValueAction<T> : AbstractUndoAction
	{	
		#region fields
		private T _oldValue, _newValue;
		#endregion fields

		public AssignSimpleValueAction(HMIVisualizationEditor editor, T newValue, T oldValue)
			: base(editor)  
		{
			_oldValue	= oldValue; 
			_newValue	= newValue; 
		}

		#region implementation
		protected abstract void Assign			(IHMIVisualizationObject hmiObject, T value);
		protected abstract void RefreshEditor	();

		private void DoAssign(T value)
		{
			IHMIVisualizationObject hmiObject = GetModifiableHMIObject();
			Debug.Assert(hmiObject != null);
			Assign(hmiObject, value);
			RefreshEditor();
		}

		protected override void DoUndo()	{ DoAssign(_oldValue); }
		protected override void DoRedo()	{ DoAssign(_newValue); }
		#endregion implementation
	}

	public abstract class AssignSimpleValueToExtension<T, X> : AssignSimpleValueAction<T>
		where X : class
   	{
		protected abstract void Assign (X hmiObject, T value);


		public AssignSimpleValueToExtension(HMIVisualizationEditor editor, T newValue, T oldValue)
			: base(editor, newValue, oldValue) {}

		protected override void Assign(IHMIVisualizationObject hmiObject, T value)
		{
			// An object without X is skipped silently; the refresh and tab switch still follow.
			X typedObject = hmiObject as X;
			if(typedObject != null)
			{
				Assign(typedObject, value);
			}
		}
	}
}

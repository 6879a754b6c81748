/*
 * Base class for undoable edits in the HMI visualization editor. Undo and Redo run the subclass
 * hook DoUndo or DoRedo, then switch the editor to the tab page the subclass names, so the user
 * sees the changed setting. Subclasses read and write only through the editor's modifiable HMI
 * object, which they reach via the protected helpers.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.LibraryManagerObject;
using PELTELOR.ElreVia.VisualManagerEditor;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
	public abstract class AbstractUndoAction : IUndoableAction
	{
		#region fields
		private HMIVisualizationEditor _editor;
		#endregion fields

		#region abstract methods
		/// <summary>
		/// Tab page index that Undo and Redo select after the change; subclasses return fixed
		/// values such as 0, 1 or 2.
		/// </summary>
		protected abstract int  AffectedTabPageIndex  { get; }
		protected abstract void DoUndo	();
		protected abstract void DoRedo	();
		#endregion abstract methods

		#region constructors
		public AbstractUndoAction(HMIVisualizationEditor editor)
		{
			if(editor == null) throw new ArgumentNullException("editor");
			_editor		= editor;
		}
		#endregion constructors

		#region IUndoableAction inteface
		public virtual string Description	{ get{ return "NoDescription";				} } 
		public virtual object Undo			()			
		{ 
			DoUndo();
			_editor.SelectedTabPageIndex = AffectedTabPageIndex;					return null;	} 
		public virtual object Redo			()			
		{ 
			DoRedo();
			_editor.SelectedTabPageIndex = AffectedTabPageIndex;					return null;	}
		/// <summary>
		/// Returning false keeps every action a separate undo step.
		/// </summary>
		public virtual bool   Merge			(IUndoableAction action)	{ return false;		} 
		#endregion IUndoableAction interface

		#region implementation
		protected IHMIVisualizationObject GetModifiableHMIObject() 
		{	
			// Do not modify settings sent by the gateway! Instead: modify the 
			// modifiable copy. This is essential for undo/redo.
			return _editor.HMIObjectToModify;
		}

		protected ICommunicationSettings GetModifiableCommSettings	()
		{
			// The assert is compiled only into debug builds; in release a null object makes the
			// next line throw NullReferenceException.
			System.Diagnostics.Debug.Assert(_editor.HMIObjectToModify != null);
			// Do not modify settings sent by the gateway! Instead: modify the modifiable copy.
			// This is essential for undo/redo.
			return _editor.HMIObjectToModify.HMICommunicationSettings;
		}

		protected HMIVisualizationEditor Editor	{ get{ return _editor; }	}

		#endregion implementation
	}
}

/*
 * Subscribes to object-manager events when constructed and, whenever a visualization,
 * visualization client or library manager object is added, removed, renamed, modified or moved,
 * has the page save and then reload. Release must be called to unsubscribe, because until then the
 * object manager's events hold the watcher and, through it, the page.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualObject;

using System;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
	internal class InstantiationEventWatcher
	{
		public InstantiationEventWatcher(InstantiationEditorPage editor)
		{
			if (editor == null)
			{
				throw new ArgumentNullException("editor");
			}

			_editor = editor;

			AttachToEvents();
		}

		public void Release()
		{
			DetachFromEvents();
		}

		#region ObjectManager Events
		void OnObjectMoved(object sender, ObjectMovedEventArgs e)
		{
			if (IsChangeRelevantObject(e.ProjectHandle, e.ObjectGuid))
			{
				DoReload();
			}
		}

		void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			if (IsChangeRelevantObject(e.ProjectHandle, e.ObjectGuid))
			{
				DoReload();
			}
		}

		void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			if (IsChangeRelevantObject(e.ProjectHandle, e.ObjectGuid))
			{
				DoReload();
			}
		}

		void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			// Removal is judged by the removed meta object carried in the event arguments instead
			// of a stub lookup by handle and guid.
			if ((e.MetaObject.Object is IVisualObject) || (e.MetaObject.Object is IVisualizationClientObject) || (e.MetaObject.Object is ILibManObject))
			{
				DoReload();
			}
		}

		void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			if (IsChangeRelevantObject(e.ProjectHandle, e.ObjectGuid))
			{
				DoReload();
			}
		}
		#endregion

		private void DoReload()
		{
			// The parent editor saves first because the page's reload clears its undo history and
			// rebuilds the model from the stored object.
			_editor.SaveIfNecessary();
			_editor.DoReload();
		}

		private bool IsChangeRelevantObject(int nProjectHandle, Guid gdObjectGuid)
		{
			// Relevance depends only on the object's type: true when the stub's object type
			// implements any of the three interfaces.
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObjectGuid);

			return (typeof(IVisualObject).IsAssignableFrom(stub.ObjectType)) ||
				   (typeof(IVisualizationClientObject).IsAssignableFrom(stub.ObjectType)) ||
				   (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType));
		}

		private void AttachToEvents()
		{
			APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
			APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
			APEnvironment.ObjectMgr.ObjectRenamed += OnObjectRenamed;
			APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
			APEnvironment.ObjectMgr.ObjectMoved += OnObjectMoved;
		}

		private void DetachFromEvents()
		{
			APEnvironment.ObjectMgr.ObjectAdded -= OnObjectAdded;
			APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
			APEnvironment.ObjectMgr.ObjectRenamed -= OnObjectRenamed;
			APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
			APEnvironment.ObjectMgr.ObjectMoved -= OnObjectMoved;
		}

		private readonly InstantiationEditorPage _editor;
	}
}

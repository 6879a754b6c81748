/*
 * Registers the modeless editor for target visualization objects: each Create call returns a new
 * TargetVisualizationEditor, and any object type that implements ITargetVisualizationObject is
 * accepted.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
   [TypeGuid("{9E451BBC-E72F-4bc1-9813-026E0CEDE534}")] 
   public class TargetVisualizationViewFactory : IModelessEditorViewFactory
   {
		#region IModelessEditorViewFactory Members

		public Core.Views.IEditorView Create()
		{
			return new TargetVisualizationEditor();
		}

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// embeddedObjectTypes is not considered; only the main object type decides.
			return typeof(ITargetVisualizationObject).IsAssignableFrom(objectType);
		}

		#endregion

		#region IEditorViewFactory Members

		public Icon LargeIcon
		{
			// Large and small icon are the same image.
			get { return SmallIcon; }
		}

		public string Description
		{
		    get { return Strings.TargetVisualizationEditor_Description; }
		}

		public string Name
		{
			get { return Strings.TargetVisualization_Name; }
		}

		public Icon SmallIcon
		{
			// The resource is loaded again on every read of SmallIcon or LargeIcon rather than
			// cached.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.TargetVisualizationSmall.ico"); }
		}
		#endregion

	}
}

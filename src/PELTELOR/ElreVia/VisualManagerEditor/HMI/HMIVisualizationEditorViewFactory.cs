/*
 * Editor view factory that builds a new HMIVisualizationEditor on every Create call and accepts
 * any object type assignable to IHMIVisualizationObject.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
	[TypeGuid("{440A2ED6-FBE0-4845-B275-22C4F091074D}")]
	public class HMIVisualizationEditorViewFactory : IModelessEditorViewFactory
	{
		#region IEditorViewFactory Members
		public IEditorView	Create()												{	return new HMIVisualizationEditor();				}			
		public string		Name													{	get{ return Strings.HMIVisualization_Name; }			}
		public string		Description												{	get{ return Strings.HMIVisualizationEditor_Description; }	}
		public Icon			SmallIcon												{	get{ return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.HMIVisualizationSmall.ico"); } }
		/// <summary>
		/// There is no separate large icon; the small one is returned for both.
		/// </summary>
		public Icon			LargeIcon												{	get{ return SmallIcon; }									}
		/// <summary>
		/// Embedded object types are ignored; only the main object type decides.
		/// </summary>
		public bool			AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)	{	return typeof(IHMIVisualizationObject).IsAssignableFrom(objectType);	}
		#endregion
	}
}

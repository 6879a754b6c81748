/*
 * Undo actions for the common client view settings of the HMI: start visualization, best fit,
 * scale type and antialiasing. The shared base casts the HMI object to
 * IVisualizationClientObject2, takes its CommonViewSettings as
 * ICommonVisualizationClientViewSettings3 and hands them to the subclass hook. Every action here
 * shows tab page 0 afterwards.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
	#region class AssignSimpleValueToViewSettingsAction

	public abstract class AssignSimpleValueToViewSettingsAction<T> : AssignSimpleValueAction<T>
	{
		#region abstract hook methods
		protected abstract void Assign(	ICommonVisualizationClientViewSettings3 viewSettings, T value);
		#endregion abstract hook methods

		#region constructors
		public AssignSimpleValueToViewSettingsAction(HMIVisualizationEditor editor, T newValue, T oldValue)
			: base(editor, newValue, oldValue) {}
		#endregion constructors

		#region implemenation
		protected override void Assign(	IHMIVisualizationObject hmiObject, T value)
		{
			Debug.Assert(hmiObject != null);

			// The direct cast throws InvalidCastException when the object lacks
			// IVisualizationClientObject2, whereas missing version-3 view settings are reported by
			// the InvalidOperationException below.
			ICommonVisualizationClientViewSettings3 viewSettings = ((IVisualizationClientObject2)hmiObject).CommonViewSettings as ICommonVisualizationClientViewSettings3;
			if(viewSettings == null)
			{
				// Because this throws inside DoAssign, RefreshEditor and the tab switch do not
				// run.
				throw new InvalidOperationException("Accessing the viewsettings is not supported. ICommonVisualizationClientViewSettings3 not implemented");
			}
			Assign(viewSettings, value);
		}

		#region overrides
		/// <summary>
		/// Tab page 0 applies to all four subclasses, none of which override it.
		/// </summary>
		protected override int  AffectedTabPageIndex  { get{ return 0; } }
		#endregion overrides
		#endregion implemenation
	}
	#endregion class AssignSimpleValueToViewSettingsAction

	#region class ChangeStartVisualizationAction

	public class ChangeStartVisualizationAction : AssignSimpleValueToViewSettingsAction<string>
	{
		#region constructors
		public ChangeStartVisualizationAction(HMIVisualizationEditor editor, string stNewValue, string stOldValue)
			: base(editor, stNewValue, stOldValue) {}
		#endregion constructors

		#region implemenation
		protected override void Assign(	ICommonVisualizationClientViewSettings3 viewSettings, string value)
		{
			Debug.Assert(viewSettings != null);
			// Stored as given; nothing checks that a visualization of this name exists.
			viewSettings.StartVisu = value;
		}

		protected override void RefreshEditor()
		{
			Editor.RefreshStartVisu();
		}
		#endregion implemenation
	} //ChangeStartVisualizationAction

	#endregion class ChangeStartVisualizationAction

	#region class ChangeBestFitAction

	/// <summary>
	/// Changes only the BestFit flag; it shares the scale type refresh with ChangeIsotropicAction.
	/// </summary>
	public class ChangeBestFitAction : AssignSimpleValueToViewSettingsAction<bool>
	{
		#region constructors
		public ChangeBestFitAction(HMIVisualizationEditor editor, bool bNewValue, bool bOldValue)
			: base(editor, bNewValue, bOldValue) {}
		#endregion constructors

		#region implemenation
		protected override void Assign(	ICommonVisualizationClientViewSettings3 viewSettings, bool value)
		{
			Debug.Assert(viewSettings != null);
			viewSettings.BestFit = value;
		}

		protected override void RefreshEditor()
		{
			Editor.RefreshScaleType();
		}
		#endregion implemenation
	} //ChangeBestFitAction

	#endregion class ChangeBestFitAction

	#region class ChangeAntialiasingAction

	/// <summary>
	/// Sets best fit and isotropic scaling together from one ScaleType, so undo restores both from
	/// a single old value.
	/// </summary>
	public class ChangeIsotropicAction : AssignSimpleValueToViewSettingsAction<ScaleType>
	{
		#region constructors
		public ChangeIsotropicAction(HMIVisualizationEditor editor, ScaleType newValue, ScaleType oldValue)
			: base(editor, newValue, oldValue) { }
		#endregion constructors

		#region implemenation
		protected override void Assign(ICommonVisualizationClientViewSettings3 viewSettings, ScaleType value)
		{
			Debug.Assert(viewSettings != null);
			// The assert is debug-only. In release, view settings without version 4 still get
			// BestFit written, and then the cast on the following line throws
			// InvalidCastException.
			Debug.Assert(viewSettings is ICommonVisualizationClientViewSettings4, "viewSettings is not ICommonVisualizationClientViewSettings4");
			// Isotropic gives BestFit true and ScaleTypeIsotropic true, Anisotropic gives BestFit
			// true and isotropic false, and any other value clears both.
			viewSettings.BestFit = value == ScaleType.Anisotropic || value == ScaleType.Isotropic;
			((ICommonVisualizationClientViewSettings4)viewSettings).ScaleTypeIsotropic = (value == ScaleType.Isotropic);
		}	

		protected override void RefreshEditor()
		{
			Editor.RefreshScaleType();
		}
		#endregion implemenation
	} // ChangeIsotropicAction

	/// <summary>
	/// Toggles antialiasing on the view settings and refreshes the antialiasing display.
	/// </summary>
	public class ChangeAntialiasingAction : AssignSimpleValueToViewSettingsAction<bool>
	{
		#region constructors
		public ChangeAntialiasingAction(HMIVisualizationEditor editor, bool bNewValue, bool bOldValue)
			: base(editor, bNewValue, bOldValue) {}
		#endregion constructors

		#region implemenation
		protected override void Assign(	ICommonVisualizationClientViewSettings3 viewSettings, bool value)
		{
			Debug.Assert(viewSettings != null);
			viewSettings.AntiAliasing = value;
		}

		protected override void RefreshEditor()
		{
            Editor.RefreshAntialiasing();
        }
		#endregion implemenation
	} //ChangeAntialiasingAction

	#endregion class ChangeAntialiasingAction
}

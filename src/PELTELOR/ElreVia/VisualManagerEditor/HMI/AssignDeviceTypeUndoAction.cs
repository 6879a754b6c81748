/*
 * Undoable change of the device identification on the editor's modifiable HMI object. Redo writes
 * the new value and undo the old one; each then refreshes the selected device type and shows tab
 * page 1.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
	public class AssignDeviceTypeUndoAction : AssignSimpleValueAction<IDeviceIdentification>
	{
        public AssignDeviceTypeUndoAction(HMIVisualizationEditor editor, IDeviceIdentification devIdentNew, IDeviceIdentification devIdentOld)
            : base(editor, devIdentNew, devIdentOld) { }

        protected override void Assign(IHMIVisualizationObject hmi, IDeviceIdentification value)
        {
            hmi.HMIDeviceIdentification = value;
        }
        protected override void RefreshEditor()
        {
            Editor.RefreshSelectedDeviceType();
        }
        protected override int AffectedTabPageIndex { get { return 1; } }

    } //AssignDeviceTypeUndoAction
}

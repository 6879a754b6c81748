/*
 * Builds a diff-tree node labelled with a setting name, whose single child is a ValueDiffNode
 * carrying the setting's value and assignment delegate.
 */
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    internal sealed class SettingDiffNode : IconStringDiffNode
    {
        internal SettingDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, string setting, object value, AssignmentDelegate assignDelegate)
            : base(provider, setting, null)
        {
            AddChild(new ValueDiffNode(provider, modificationsTable, value, assignDelegate));
        }
    }
}

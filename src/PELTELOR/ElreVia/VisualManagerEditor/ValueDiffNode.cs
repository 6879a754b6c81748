/*
 * Represents one setting value as a leaf in the project-compare diff tree. Two nodes count as
 * equal when both are ValueDiffNodes whose values match under object.Equals. The displayed text is
 * the value's ToString, or an empty string for null. Writing a value back always goes through the
 * AssignmentDelegate given at construction, either through Assign with an IVisualManagerObject or
 * through AssignValue, which first casts a generic IObject.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    internal sealed class ValueDiffNode : VisualManagerDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        #region Constructor

        internal ValueDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, object value, AssignmentDelegate assignDelegate)
            : base(provider)
        {
            // The modifications table is only checked in debug builds; it is not stored.
            Debug.Assert(modificationsTable != null, "modificationsTable != null");
            Debug.Assert(assignDelegate != null, "assignDelegate != null");
            _value = value;
            _delegate = assignDelegate;
        }

        #endregion

        #region IDiffGenericNode interface

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            var theOther = other as ValueDiffNode;
            // Children are not compared, and boxed values of different types differ: an int 5 and
            // a long 5 are not equal.
            return theOther != null && Equals(Value, theOther.Value);
        }

        public override string GetString()
        {
            return GetString(_value);
        }

        private string GetString(object effectiveValue)
        {
            return effectiveValue == null ? "" : effectiveValue.ToString();
        }

        #endregion

        #region VisualManagerDiffNodeBase

        internal void Assign(IVisualManagerObject vmo, object value)
        {
            _delegate(vmo, value);
        }

        #endregion

        #region IDiffGenericNodeWithSimpleValue

        public void AssignValue(IObject modifiableObject, object value)
        {
            var vmo = modifiableObject as IVisualManagerObject;
            // The cast yields null for any other IObject, and the assert is the only check, so in
            // release builds the delegate then receives null.
            Debug.Assert(vmo != null, "vmo != null");
            _delegate(vmo, value);
        }

        public object Value
        {
            get { return _value; }
        }

        #endregion

        #region Fields

        private readonly object _value;
        private readonly AssignmentDelegate _delegate;

        #endregion
    }
}

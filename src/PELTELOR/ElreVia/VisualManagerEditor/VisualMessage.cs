/*
 * Builds storage messages for visualization objects from a typed Severity, which is stored as an
 * int in the base class and cast back by the Severity property. Both constructors pass zero for
 * the two short base arguments; the first also forwards a position, while the second passes zero.
 * The explicit IMessage members forward to the base values.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    class VisualMessage : MessageStorageMessage, IMessage
    {
        /// <summary>
        /// The base constructor takes the project handle before the object GUID, the reverse of
        /// this constructor's order.
        /// </summary>
        public VisualMessage(Guid gdObj, int nProjHandle, string stText, Severity sev, long lPosition) : base(nProjHandle, gdObj, stText, (int)sev, (short)0, lPosition, (short)0)
        {
        }
        public VisualMessage(Guid gdObj, int nProjHandle, string stText, Severity sev) : base(nProjHandle, gdObj, stText, (int)sev, (short)0, (long)0, (short)0)
        {
        }

        public Severity Severity 
	    { 
            get { return (Severity)this.SeverityInt; } 
	    }

        #region IMessage Members

        int IMessage.ProjectHandle
        {
            get { return base.ProjectHandle; }
        }

        Guid IMessage.ObjectGuid
        {
            get { return base.ObjectGuid;  }
        }

        long IMessage.Position
        {
            get { return base.Position; }
        }

        short IMessage.PositionOffset
        {
            get { return base.PositionOffset; }
        }

        short IMessage.Length
        {
            get { return base.Length; }
        }

        string IMessage.Text
        {
            get { return base.Text; }
        }
        #endregion
    }
}

/*
 * Holds a fixed message text, severity, project handle and object GUID and exposes them through
 * IMessage. Position, position offset and length always read as zero, so the message points at an
 * object as a whole rather than at a place inside it.
 */
using System;

using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    class Message : IMessage
    {
        int _projectHandle;
        Guid _objecGuid;
        Severity _sev;
        string _msg;

        /// <summary>
        /// Values are stored exactly as given; nothing is checked for null or empty.
        /// </summary>
        internal Message(string msg, Severity sev, int projectHandle, Guid objectGuid)
        {
            _msg = msg;
            _sev = sev;
            _projectHandle = projectHandle;
            _objecGuid = objectGuid;
        }

        #region IMessage Members

        public int ProjectHandle
        {
            get { return _projectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objecGuid; }
        }

        public long Position
        {
            get { return 0; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        public string Text
        {
            get { return _msg; }
        }

        public Severity Severity
        {
            get { return _sev; }
        }

        #endregion
    }
}

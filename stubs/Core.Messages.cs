// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Messages that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessage
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        long Position { get; }

        short PositionOffset { get; }

        short Length { get; }

        string Text { get; }
    }

    public interface IMessageCategory
    {
    }

    public interface IMessageServiceWithKeys
    {
    }

    public interface IMessageStorage
    {
    }

    public class MessageStorageMessage
    {
        public MessageStorageMessage(int nProjectHandle, Guid objectGuid, string stText, int nSeverity, short nPositionOffset, long lPosition, short nLength)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Text = stText;
            SeverityInt = nSeverity;
            PositionOffset = nPositionOffset;
            Position = lPosition;
            Length = nLength;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public string Text { get; }

        public int SeverityInt { get; }

        public short PositionOffset { get; }

        public long Position { get; }

        public short Length { get; }
    }

    public enum Severity
    {
    }

}

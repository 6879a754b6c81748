// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Messages that the plug-in calls
// (message boxes and the message storage of the message view).
using System;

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

    /// <summary>A category (tab) of the message view.</summary>
    public interface IMessageCategory
    {
    }

    /// <summary>Message boxes; the key identifies the message (the host lets the user suppress it by key).</summary>
    public interface IMessageServiceWithKeys
    {
        void Error(string stMessage, string stKey, params object[] args);

        void Information(string stMessage, string stKey, params object[] args);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stKey, params object[] args);
    }

    public interface IMessageStorage
    {
        void AddMessage(IMessageCategory category, IMessage message);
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
        Text,
        Information,
        Warning,
        Error
    }

}

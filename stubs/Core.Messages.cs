// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Messages that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessage
    {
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
    }

    public enum Severity
    {
    }

}

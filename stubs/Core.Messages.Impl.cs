// Host stand-in: message boxes (or, without a main window, a record of the messages) and the message
// storage of the host's message view.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>
    /// Shows a MessageBox over the frame form (ComponentModel.Singleton.FrameForm) when there is one;
    /// every message is also recorded in <see cref="Messages"/>. Without a frame, Prompt takes its answer
    /// from <see cref="PromptAnswers"/> (the caller's default answer when that is empty).
    /// </summary>
    public class HostMessageService : IMessageServiceWithKeys
    {
        public class RecordedMessage
        {
            public string Kind;
            public string Text;
            public string Key;
        }

        public List<RecordedMessage> Messages { get; } = new List<RecordedMessage>();

        public Queue<PromptResult> PromptAnswers { get; } = new Queue<PromptResult>();

        private static IWin32Window Owner
        {
            get { return ComponentModel.ComponentModel.Singleton.FrameForm; }
        }

        private string Record(string stKind, string stMessage, string stKey, object[] args)
        {
            string stText = args != null && args.Length > 0 ? string.Format(stMessage, args) : stMessage;
            Messages.Add(new RecordedMessage { Kind = stKind, Text = stText, Key = stKey });
            return stText;
        }

        public void Error(string stMessage, string stKey, params object[] args)
        {
            string stText = Record("Error", stMessage, stKey, args);
            if (Owner != null)
                MessageBox.Show(Owner, stText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void Information(string stMessage, string stKey, params object[] args)
        {
            string stText = Record("Information", stMessage, stKey, args);
            if (Owner != null)
                MessageBox.Show(Owner, stText, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stKey, params object[] args)
        {
            string stText = Record("Prompt", stMessage, stKey, args);
            if (Owner == null)
                return PromptAnswers.Count > 0 ? PromptAnswers.Dequeue() : defaultResult;
            MessageBoxButtons buttons;
            switch (choice)
            {
                case PromptChoice.OKCancel: buttons = MessageBoxButtons.OKCancel; break;
                case PromptChoice.YesNo: buttons = MessageBoxButtons.YesNo; break;
                case PromptChoice.YesNoCancel: buttons = MessageBoxButtons.YesNoCancel; break;
                default: buttons = MessageBoxButtons.OK; break;
            }
            switch (MessageBox.Show(Owner, stText, "Question", buttons, MessageBoxIcon.Question))
            {
                case DialogResult.Cancel: return PromptResult.Cancel;
                case DialogResult.Yes: return PromptResult.Yes;
                case DialogResult.No: return PromptResult.No;
                default: return PromptResult.OK;
            }
        }
    }

    public class MessageCategory : IMessageCategory
    {
        public MessageCategory(string stName)
        {
            Name = stName;
        }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>The messages of the message view, per category.</summary>
    public class HostMessageStorage : IMessageStorage
    {
        private readonly Dictionary<IMessageCategory, List<IMessage>> _messages = new Dictionary<IMessageCategory, List<IMessage>>();

        public IEnumerable<IMessageCategory> Categories => _messages.Keys;

        public void AddMessage(IMessageCategory category, IMessage message)
        {
            if (!_messages.TryGetValue(category, out List<IMessage> list))
                _messages[category] = list = new List<IMessage>();
            list.Add(message);
        }

        public IList<IMessage> GetMessages(IMessageCategory category)
        {
            return _messages.TryGetValue(category, out List<IMessage> list) ? list.AsReadOnly() : (IList<IMessage>)new IMessage[0];
        }
    }
}

// Host stand-in: the host IDE's single-line IEC text editor, a text box with undo/redo, a cue text
// and a completion list filled by the intellisense callback (after '.' or on Ctrl+Space).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public class SingleLineIECTextEditor : UserControl, ISingleLineIECTextEditor7
    {
        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill, Multiline = false };

        private readonly Label _cue = new Label { Dock = DockStyle.Fill, ForeColor = SystemColors.GrayText, Visible = false };

        private readonly Stack<string> _undo = new Stack<string>();

        private readonly Stack<string> _redo = new Stack<string>();

        private IntelliSenseItemsCallback _intelliSenseCallback;

        private string _lastText = string.Empty;

        private bool _bRestoring;

        private string _cueText;

        public SingleLineIECTextEditor()
        {
            Controls.Add(_textBox);
            Controls.Add(_cue);
            _cue.BringToFront();
            Height = _textBox.PreferredHeight;
            _textBox.TextChanged += OnTextBoxTextChanged;
            _textBox.KeyDown += OnTextBoxKeyDown;
            _textBox.KeyPress += OnTextBoxKeyPress;
            _textBox.Enter += (s, e) => UpdateCue();
            _textBox.Leave += (s, e) => UpdateCue();
            _cue.Click += (s, e) => _textBox.Focus();
        }

        public Control Control => this;

        public IInputAssistantCategory[] InputAssistantCategories { get; set; }

        /// <summary>Setting the text keeps the selection start (clamped to the new length).</summary>
        public override string Text
        {
            get => _textBox.Text;
            set
            {
                int start = _textBox.SelectionStart;
                _textBox.Text = value ?? string.Empty;
                _textBox.Select(Math.Min(start, _textBox.Text.Length), 0);
            }
        }

        public override Color BackColor
        {
            get => _textBox.BackColor;
            set
            {
                base.BackColor = value;
                _textBox.BackColor = value;
                _cue.BackColor = value;
            }
        }

        public override Color ForeColor
        {
            get => _textBox.ForeColor;
            set
            {
                base.ForeColor = value;
                _textBox.ForeColor = value;
            }
        }

        public int SelectionStart => _textBox.SelectionStart;

        public int SelectionLength => _textBox.SelectionLength;

        public bool AcceptsTab
        {
            get => _textBox.AcceptsTab;
            set => _textBox.AcceptsTab = value;
        }

        public string CueText
        {
            get => _cueText;
            set
            {
                _cueText = value;
                _cue.Text = value;
                UpdateCue();
            }
        }

        public ISuppressStandardControlHandling SupppressStandardControlHandling { get; set; }

        public bool CanUndo => _undo.Count > 0;

        public bool CanRedo => _redo.Count > 0;

        public void Select(int nStart, int nLength)
        {
            _textBox.Select(nStart, nLength);
        }

        public void SelectAll()
        {
            _textBox.SelectAll();
        }

        public void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback)
        {
            _intelliSenseCallback = callback;
        }

        public void Undo()
        {
            if (_undo.Count > 0)
                Restore(_undo.Pop(), _redo);
        }

        public void Redo()
        {
            if (_redo.Count > 0)
                Restore(_redo.Pop(), _undo);
        }

        /// <summary>
        /// The completion texts for the caret position: the callback's items below the access path
        /// before the caret (e.g. <c>PLC_PRG.fb</c> for <c>PLC_PRG.fb.x|</c>) that start with the
        /// word being typed.
        /// </summary>
        public string[] CompletionCandidates(out string stPartialWord)
        {
            stPartialWord = string.Empty;
            if (_intelliSenseCallback == null)
                return new string[0];
            string before = Text.Substring(0, Math.Min(_textBox.SelectionStart, Text.Length));
            int wordStart = before.Length;
            while (wordStart > 0 && IsNameChar(before[wordStart - 1]))
                wordStart--;
            stPartialWord = before.Substring(wordStart);
            string stAccessPath = string.Empty;
            if (wordStart > 0 && before[wordStart - 1] == '.')
            {
                int pathStart = wordStart - 1;
                while (pathStart > 0 && (IsNameChar(before[pathStart - 1]) || before[pathStart - 1] == '.'))
                    pathStart--;
                stAccessPath = before.Substring(pathStart, wordStart - 1 - pathStart);
            }
            _intelliSenseCallback(stAccessPath, out Icon[] _, out string[] texts, out string[] _, out bool _);
            string partial = stPartialWord;
            return (texts ?? new string[0]).Where(t => t.StartsWith(partial, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            _textBox.Focus();
        }

        private static bool IsNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        private void Restore(string stText, Stack<string> opposite)
        {
            opposite.Push(_textBox.Text);
            _bRestoring = true;
            _textBox.Text = stText;
            _bRestoring = false;
            _lastText = stText;
            _textBox.Select(stText.Length, 0);
        }

        private void OnTextBoxTextChanged(object sender, EventArgs e)
        {
            if (!_bRestoring && _textBox.Text != _lastText)
            {
                _undo.Push(_lastText);
                _redo.Clear();
                _lastText = _textBox.Text;
            }
            UpdateCue();
            OnTextChanged(e);
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.Z && !e.Shift)
                Undo();
            else if (e.Control && (e.KeyCode == Keys.Y || (e.KeyCode == Keys.Z && e.Shift)))
                Redo();
            else if (e.Control && e.KeyCode == Keys.Space)
                ShowCompletion();
            else
                return;
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        private void OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.')
                BeginInvoke(new Action(ShowCompletion));
            else if (e.KeyChar == '\r')
                e.Handled = true;
        }

        private void ShowCompletion()
        {
            string[] candidates = CompletionCandidates(out string stPartialWord);
            if (candidates.Length == 0)
                return;
            var menu = new ContextMenuStrip();
            foreach (string candidate in candidates)
            {
                string text = candidate;
                menu.Items.Add(text, null, (s, e) => Insert(text, stPartialWord.Length));
            }
            menu.Closed += (s, e) => BeginInvoke(new Action(menu.Dispose));
            Point caret = _textBox.GetPositionFromCharIndex(Math.Max(0, _textBox.SelectionStart - 1));
            menu.Show(_textBox, new Point(caret.X, _textBox.Height));
        }

        private void Insert(string stCompletion, int nReplacedLength)
        {
            int start = _textBox.SelectionStart - nReplacedLength;
            _textBox.Text = Text.Substring(0, start) + stCompletion + Text.Substring(_textBox.SelectionStart);
            _textBox.Select(start + stCompletion.Length, 0);
            _textBox.Focus();
        }

        private void UpdateCue()
        {
            _cue.Visible = !string.IsNullOrEmpty(_cueText) && _textBox.Text.Length == 0 && !_textBox.Focused;
        }
    }
}

// Host stand-in: PELTELOR.ElreVia.VisualElem, the input assistant for image ids of the image pools (a small dialog
// listing the ids of the project's image pools, with a preview).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using HostComponents = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Edits an image id in a text box: Enter in the text box reports the input as done; the dialog
    /// lets the user pick the id of an image of the project's pools or type one, and shows the image that the
    /// image pools of the object find for it.
    /// </summary>
    public class InputAssistantImagePoolEditor : IInputAssistantImagePoolEditor
    {
        private int _nProjectHandle;
        private Guid _objectGuid;
        private TextBox _textBox;
        private EventHandler _keyPressDone;

        public void Initialize(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        public void SetWorkingTextBox(TextBox textBox)
        {
            if (_textBox != null)
                _textBox.KeyDown -= OnTextBoxKeyDown;
            _textBox = textBox;
            if (_textBox != null)
                _textBox.KeyDown += OnTextBoxKeyDown;
        }

        public void RegisterTextBoxKeyPressDoneEvent(EventHandler handler)
        {
            _keyPressDone += handler;
        }

        public string OpenImagePoolInputAssistantDialog(IWin32Window owner, Control caller, string stInitialValue)
        {
            string stStart = string.IsNullOrEmpty(stInitialValue) && _textBox != null ? _textBox.Text : stInitialValue;
            using (Form dialog = new Form())
            using (TextBox textBox = new TextBox { Text = stStart ?? string.Empty, Dock = DockStyle.Top })
            using (PictureBox preview = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom })
            using (Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom })
            using (ListBox ids = new ListBox { Dock = DockStyle.Left, Width = 120 })
            {
                ids.Items.AddRange(ImageIdsOfProject().Cast<object>().ToArray());
                ids.SelectedIndexChanged += (sender, e) => textBox.Text = ids.SelectedItem as string ?? textBox.Text;
                ids.DoubleClick += (sender, e) => ok.PerformClick();
                dialog.Text = "Image pool";
                dialog.ClientSize = new Size(420, 240);
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.AcceptButton = ok;
                dialog.Controls.Add(preview);
                dialog.Controls.Add(ids);
                dialog.Controls.Add(textBox);
                dialog.Controls.Add(ok);
                textBox.TextChanged += (sender, e) =>
                {
                    preview.Image = FindImage(textBox.Text.Trim());
                    ok.Enabled = preview.Image != null;
                };
                preview.Image = FindImage(textBox.Text.Trim());
                ok.Enabled = preview.Image != null;
                return dialog.ShowDialog(owner) == DialogResult.OK ? textBox.Text.Trim() : null;
            }
        }

        private IEnumerable<string> ImageIdsOfProject()
        {
            IObjectManager objectManager = HostComponents.Singleton.Create<IObjectManager>();
            return objectManager.GetAllObjects(_nProjectHandle)
                .Where(guid => typeof(ImagePoolObject).IsAssignableFrom(objectManager.GetMetaObjectStub(_nProjectHandle, guid).ObjectType))
                .SelectMany(guid => ((ImagePoolObject)objectManager.GetObjectToRead(_nProjectHandle, guid).Object).Items.Select(item => item.ID))
                .OrderBy(stId => stId).ToList();
        }

        private Image FindImage(string stId)
        {
            IImagePoolSearcher2 searcher = HostComponents.Singleton.Create<IImagePoolSearcher2>();
            if (searcher == null || stId.Length == 0)
                return null;
            searcher.Initialize(_nProjectHandle, _objectGuid, true);
            IImagePoolObject pool = searcher.SearchForImagePool(stId);
            if (pool == null)
                return null;
            string stItemId = stId.Substring(stId.LastIndexOf('.') + 1);
            return pool.GetImageFromID(stItemId) ?? pool.GetImageFromID(stId);
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                _keyPressDone?.Invoke(sender, EventArgs.Empty);
        }
    }
}

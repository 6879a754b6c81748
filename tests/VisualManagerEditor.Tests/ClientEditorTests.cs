/*
 * Tests for the editors of the sample target and remote target visualizations. Each test opens an
 * editor through the TestHost, types into text boxes found by their control names, saves through
 * IEditor.Save and then reads the stored view settings back from the object to check what was
 * written.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualManagerEditor.Tests
{
    public class ClientEditorTests
    {
        /// <summary>
        /// The rate is set to 120 between "39" and "fast", so the error checked after "fast" comes
        /// from that text and not from the earlier one.
        /// </summary>
        [Fact]
        public void TargetVisualizationEditorStoresStartVisuAndRefusesUpdateRateBelow40()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.TargetVisualization);
                TestHost.Find<TextBox>(view.Control, "_tbStartVisu").Text = "Sub";
                var rate = TestHost.Find<TextBox>(view.Control, "_tbUpdateRate");
                rate.Text = "39";
                // The error provider is a private field of the editor control, so it is read by
                // reflection. ErrorProvider.GetError returns an empty string when a control has no
                // error.
                var errors = (ErrorProvider)view.Control.GetType().GetField("_errorProvider", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view.Control);
                Assert.NotEqual("", errors.GetError(rate));
                rate.Text = "120";
                rate.Text = "fast";
                Assert.NotEqual("", errors.GetError(rate));
                rate.Text = "120";
                Assert.Equal("", errors.GetError(rate));
                ((IEditor)view).Save(true);

                var settings = t.Read<ITargetVisualizationObject>(t.Sample.TargetVisualization).ViewSettings;
                Assert.Equal("Sub", settings.StartVisu);
                Assert.Equal(120, settings.UpdateRate);
            }
        }

        /// <summary>
        /// The height is read before the editor opens, so the stored value can be compared after
        /// the text "wide" is saved: 1024 is stored as the width and the height stays as it was.
        /// </summary>
        [Fact]
        public void ClientSizeTakesNumbersAndIgnoresOtherText()
        {
            using (var t = new TestHost())
            {
                int height = t.Read<ITargetVisualizationObject>(t.Sample.TargetVisualization).ViewSettings.ClientSize.Height;
                var view = t.Open(t.Sample.TargetVisualization);
                TestHost.Find<TextBox>(view.Control, "_tbClientWidth").Text = "1024";
                TestHost.Find<TextBox>(view.Control, "_tbClientHeight").Text = "wide";
                ((IEditor)view).Save(true);

                var size = t.Read<ITargetVisualizationObject>(t.Sample.TargetVisualization).ViewSettings.ClientSize;
                Assert.Equal(1024, size.Width);
                Assert.Equal(height, size.Height);
            }
        }

        /// <summary>
        /// This checks only that the start visualization is stored for the remote target.
        /// </summary>
        [Fact]
        public void RemoteTargetVisualizationEditorStoresStartVisu()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.RemoteTargetVisualization);
                TestHost.Find<TextBox>(view.Control, "_tbStartVisu").Text = "Sub";
                ((IEditor)view).Save(true);

                Assert.Equal("Sub", t.Read<IRemoteTargetVisualizationObject>(t.Sample.RemoteTargetVisualization).ViewSettings.StartVisu);
            }
        }
    }
}

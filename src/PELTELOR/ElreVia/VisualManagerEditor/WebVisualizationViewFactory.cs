/*
 * Implements IModelessEditorViewFactory for web visualization objects. It accepts any object type
 * that implements IWebVisualizationObject and creates a new WebVisualizationEditor on every Create
 * call. Name, description and icon come from localized strings and an embedded icon resource.
 */
namespace PELTELOR.ElreVia.VisualManagerEditor {
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Controls;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.UndoManager;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.VisualEditor;
    using PELTELOR.ElreVia.VisualObject;

    [TypeGuid("{E9C8F5FB-AF31-494a-A8A3-BAB00BDD9512}")]
    public class WebVisualizationViewFactory : IModelessEditorViewFactory {
        public IEditorView Create() {
            return new WebVisualizationEditor();
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes) {
            // embeddedObjectTypes is not consulted. Derived types and interface implementations
            // are accepted as well.
            return typeof(IWebVisualizationObject).IsAssignableFrom(objectType);
        }

        public Icon LargeIcon {
            // The large icon is the same icon as the small one.
            get { return this.SmallIcon; }
        }

        public string Description {
            get { return Strings.WebVisualizationEditor_Description; }
        }

        public string Name {
            get { return Strings.WebVisualization_Name; }
        }

        public Icon SmallIcon {
            get {
                // The icon is loaded on every read. GetType() returns the runtime type, so a
                // subclass would resolve the resource relative to itself.
                return APEnvironment.Engine.ResourceManager.GetIcon(
                    GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.WebVisualizationSmall.ico");
            }
        }
    }
}

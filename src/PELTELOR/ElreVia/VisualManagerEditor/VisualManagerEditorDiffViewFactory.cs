/*
 * Supplies the embedded diff viewer for visual manager objects. AcceptsObjectType admits only
 * types implementing IVisualManagerObject with no embedded object types. Create then wraps both
 * compared objects, identified by project handle and GUID, in providers, passes them to a
 * VisualManagerDiffContentProvider, and hands that to a generic diff viewer initialized with the
 * ignore flags and labels.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
  [TypeGuid("{A88D79C6-CA72-4F9A-A3AC-A0F02AB42C6E}")]
  public class VisualManagerEditorDiffViewFactory : IEmbeddedDiffViewerFactory
  {   public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
    {
      return objectType != null && typeof(IVisualManagerObject).IsAssignableFrom(objectType) && (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
    }

    public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
    {
      IDiffGenericViewer genericViewer = APEnvironment.CreateDiffGenericViewer();
      VisualManagerDiffContentProvider diffContentProvider = new VisualManagerDiffContentProvider((IObjectProvider) new ObjectMgrObjectProvider(nLeftProjectHandle, leftObjectGuid), (IObjectProvider) new ObjectMgrObjectProvider(nRightProjectHandle, rightObjectGuid));
      genericViewer.Initialize((IDiffGenericContentProvider) diffContentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
      return genericViewer;
    }

    /// <summary>
    /// Looks the object up in the object manager on every call instead of holding it, so reads and
    /// modifications go to whatever instance the object manager returns at that moment.
    /// </summary>
    private class ObjectMgrObjectProvider : IObjectProvider
    {
      private readonly int _projectHandle;
      private readonly Guid _objectGuid;

      internal ObjectMgrObjectProvider(int projectHandle, Guid objectGuid)
      {
        _projectHandle = projectHandle;
        _objectGuid = objectGuid;
      }

      public IObject GetToRead()
      {
        return APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _objectGuid).Object;
      }

      public IObject GetToModify()
      {
        return APEnvironment.ObjectMgr.GetObjectToModify(_projectHandle, _objectGuid).Object;
      }
    }
  }
}

/*
 * Decides whether two visual manager objects are equal by running the generic diff comparison over
 * a VisualManagerDiffContentProvider built on the two given objects. The objects are wrapped
 * directly rather than fetched from the object manager, and the wrapper allows reading only.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
  [TypeGuid("{C8156897-190D-4931-BB77-84F82C185FE4}")]
  public class VisualManagerObjectComparer : IObjectComparer
  {
    public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
    {
      return objectType != null && typeof(IVisualManagerObject).IsAssignableFrom(objectType) && (embeddedObjectTypes == null || embeddedObjectTypes.Length ==0);
    }

    public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
    {
      IDiffGenericComparisonService genericComparisonService = APEnvironment.CreateDiffGenericComparisonService();
      VisualManagerDiffContentProvider diffContentProvider = new VisualManagerDiffContentProvider((IObjectProvider) new DirectObjectProvider(leftObject), (IObjectProvider) new DirectObjectProvider(rightObject));
      IDiffGenericComparisonResult result = genericComparisonService.Compare((IDiffGenericContentProvider) diffContentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
      // Equal only when the diff finds no insertions, deletions or modifications.
      return result.Insertions == 0 && result.Deletions == 0 && result.Modifications == 0;
    }

    internal class DirectObjectProvider : IObjectProvider
    {
      private readonly IObject _object;
      internal DirectObjectProvider(IObject obj)
      {
        System.Diagnostics.Debug.Assert(obj != null, "obj != null");
        _object = obj;
      }

      public IObject GetToRead()
      {
        return _object;
      }

      public IObject GetToModify()
      {
        // Comparison must not change objects, so any modify request throws.
        throw new System.InvalidOperationException("GetToModify not allowed when called from IObjectComparer context");
      }
    }
  }
}

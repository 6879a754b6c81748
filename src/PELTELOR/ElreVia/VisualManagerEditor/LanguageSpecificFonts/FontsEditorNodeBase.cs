/*
 * Provides the shared tree table behaviour of the font name and size factor rows. Every cell
 * request is first classified by the model's GetLogicalColumnIndex. Column 0 returns the row label
 * from NamingData. A language column is turned into a language name and passed to
 * GetSettingValueByLanguage or SetValueInDerivedNode. Derived nodes supply only the label and the
 * per-language read and write; the base versions throw. An unknown column throws
 * ArgumentOutOfRangeException from the model before any switch case runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts
{
  /// <summary>
  /// Abstract base class for all nodes that stands for
  /// a language specific font setting like Font or SizeFactor.
  /// </summary>
  public abstract class FontsEditorNodeBase : ITreeTableNode
  {
    /// <summary>
    /// Child rows of this node; GetChild, ChildCount and GetIndex all read this list.
    /// </summary>
    private List<FontsEditorNodeBase> _lstChildren = new List<FontsEditorNodeBase>();

    private FontsEditorNodeBase _nodeParent;
    private FontsEditorModel _model;

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    protected FontsEditorNodeBase(FontsEditorModel model)
    {
      if (model == null)
      {
        throw new ArgumentNullException("model");
      }
      _model = model;
    }

    /// <summary>
    /// Gets the model.
    /// </summary>
    protected FontsEditorModel Model
    {
      get
      {
        return _model;
      }
    }

    #region implementation of ITreeTableNode

    public bool HasChildren
    {
      get
      {
        return ChildCount > 0;
      }
    }

    public int ChildCount
    {
      get
      {
        return _lstChildren.Count;
      }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      return _lstChildren[nIndex];
    }

    public ITreeTableNode Parent
    {
      get
      {
        return _nodeParent;
      }
    }

    public int GetIndex(ITreeTableNode node)
    {
      // Returns -1 for a node not found among the children.
      return _lstChildren.IndexOf(node as FontsEditorNodeBase);
    }

    public bool IsEditable(int nColumnIndex)
    {
      switch (_model.GetLogicalColumnIndex(nColumnIndex))
      {
        case ColumnIndices.Naming:
          return false;
        case ColumnIndices.Language:
          return true;
      }
      // Not reached, since GetLogicalColumnIndex only returns the two values handled above.
      Debug.Fail("Should be caught by GetLogicalColumnIndex before");
      throw new ArgumentOutOfRangeException("nColumnIndex");
    }

    public object GetValue(int nColumnIndex)
    {
      switch (_model.GetLogicalColumnIndex(nColumnIndex))
      {
        case ColumnIndices.Naming:
          return NamingData;
        case ColumnIndices.Language:
          return GetSettingValueByLanguage(GetLanguageByColumn(nColumnIndex));
      }
      Debug.Fail("Should be caught by GetLogicalColumnIndex before");
      throw new ArgumentOutOfRangeException("nColumnIndex");
    }

    /// <summary>
    /// Must be overridden by derived nodes
    /// to get the appropriate setting for the given language.
    /// </summary>
    /// <param name="language">name of the language</param>
    /// <returns>the value for the given setting</returns>
    /// <exception cref="InvalidOperationException">node is not really a leaf, must be derived</exception>
    protected virtual object GetSettingValueByLanguage(string language)
    {
      throw new InvalidOperationException(@"The method GetClientCheckedValue must be overridden in a derived class.");
    }

    public virtual void SetValue(int nColumnIndex, object value)
    {
      // An edit on the naming column throws here; IsEditable reports that column as not editable.
      ColumnIndices index = _model.GetLogicalColumnIndex(nColumnIndex);

      if (index == ColumnIndices.Language)
      {
        SetValueInDerivedNode(GetLanguageByColumn(nColumnIndex), value);
      }
      else
      {
        Debug.Fail("Node is readonly");
        throw new InvalidOperationException("Node is readonly");
      }
    }

    protected virtual void SetValueInDerivedNode(string language, object value)
    {
      throw new InvalidOperationException("Node is readonly");
    }

    #endregion

    /// <summary>
    /// Swaps two child positions in place; an index outside the list throws
    /// ArgumentOutOfRangeException from the list indexer. Reordering changes what GetIndex returns
    /// and so the index carried in change events.
    /// </summary>
    public void SwapChildren(int nIndex1, int nIndex2)
    {
      FontsEditorNodeBase nodeTemp = _lstChildren[nIndex1];
      _lstChildren[nIndex1] = _lstChildren[nIndex2];
      _lstChildren[nIndex2] = nodeTemp;
    }

    protected abstract string NamingData { get; }

    private string GetLanguageByColumn(int nColumnIndex)
    {
      return _model.GetLanguageByColumnn(nColumnIndex);
    }
  }
}

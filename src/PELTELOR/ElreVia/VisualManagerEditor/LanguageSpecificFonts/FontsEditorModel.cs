/*
 * Builds the tree table used to edit one font name and one size factor per language. It first
 * collects the font names: the target's own font list when one is exposed, otherwise the installed
 * families that have a regular style. It then adds a naming column plus one column per language
 * and two root rows, one for font names and one for size factors. Edits on the rows call back
 * RaiseFontSettingChanged or RaiseSizeFactorChanged, which repaint the row and notify subscribers.
 * The Refresh methods push outside changes into the rows without raising those events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts
{
  /// <summary>
  /// Tree table model to display and edit the text settings, i.e. one font per language.
  /// </summary>
  public class FontsEditorModel : AbstractTreeTableModel
  {
    private FontsEditorNodeFontname _fontnode;
    private FontsEditorNodeSizeFaktor _sizenode;

    /// <summary>
    /// Maps each language column index to its language; column 0 is the naming column and never
    /// appears here. Nodes resolve columns through GetLanguageByColumnn and GetLogicalColumnIndex.
    /// </summary>
    private Dictionary<int, string> _dictColumnIndex2Language = new Dictionary<int, string>();

    /// <summary>
    /// Font names offered for every language; this list is handed to the font node and to each
    /// language column's renderer and editor.
    /// </summary>
    private LList<string> _Fontnames = new LList<string>();

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="Configuration">List of available language fonts</param>
    public FontsEditorModel(IEnumerable<ISingleLanguageFont> Configuration, IMetaObject visManagerObj, List<string> deletedLanguages)
    {
      // Order matters: the font names are gathered first, so the list given to renderers, editors
      // and the font node is already filled, and the column map is filled before the root nodes
      // are added.
      UpdateFonts(visManagerObj);
      CreateColumns(Configuration, deletedLanguages);
      Refill(Configuration);
    }

    /// <summary>
    /// Creates the basic columns necessary for this model.
    /// </summary>
    /// <param name="Configuration">List of available languages</param>
    private void CreateColumns(IEnumerable<ISingleLanguageFont> Configuration, List<string> deletedLanguages)
    {
      UnderlyingModel.AddColumn(Strings.Fonts_Language, HorizontalAlignment.Left, new LabelOwnColumnSizeViewRenderer(false), TextBoxTreeTableViewEditor.TextBox, false);

      // Language columns start at 1, after the naming column. A language whose name is null gets
      // no column and uses up no index, so for [de, null, en] de maps to 1 and en to 2.
      int nColumnIndex = 1;
      foreach (ISingleLanguageFont configLang in Configuration)
      {
        string language = configLang.Language;
        if (language != null)
        {
          if (deletedLanguages.Contains(language))
          {
            // A deleted language passes its own column index as the renderer's blacklist index, so
            // its cells are drawn in red; other languages pass -1, which no column ever has.
            UnderlyingModel.AddColumn(language, HorizontalAlignment.Left, new GenericLanguagageSettingsRenderer(_Fontnames, nColumnIndex), new GenericLanguagageSettingsEditor(_Fontnames), true);
          }
          else
          {
            UnderlyingModel.AddColumn(language, HorizontalAlignment.Left, new GenericLanguagageSettingsRenderer(_Fontnames, -1), new GenericLanguagageSettingsEditor(_Fontnames), true);
          }
          _dictColumnIndex2Language[nColumnIndex] = configLang.Language;
          nColumnIndex++;
        }
      }
    }

    private void UpdateFonts(IMetaObject visManagerObj)
    {
      IVisualTargetFonts fonts = null;
      IAvailableTargetConstraintsProvider2 availableTargetsProvider = null;
      IVisualManagerObject2 vmotemp = (IVisualManagerObject2)visManagerObj.Object;

      // Target fonts are used only when the target properties expose constraints with a font list;
      // otherwise the installed system font families are taken.
      if (vmotemp.TargetProperties is IVisualizationTargetProperties2)
      {
        availableTargetsProvider = (IAvailableTargetConstraintsProvider2)(vmotemp.TargetProperties as IVisualizationTargetProperties2).AvailableTargetConstraints;

        if (availableTargetsProvider != null)
        {
          fonts = availableTargetsProvider.TargetFonts;
        }
      }

      if (fonts != null && fonts.TargetFonts != null)
      {
        _Fontnames.Capacity = fonts.TargetFonts.Length;
        foreach (IVisualTargetFont font in fonts.TargetFonts)
        {
          _Fontnames.Add(font.FontName);
        }
      }
      else
      {
        InstalledFontCollection InstalledFontCollection = new InstalledFontCollection();
        // Get the list of font families.
        foreach (System.Drawing.FontFamily FontFamily in InstalledFontCollection.Families)
        {
          // ignore FontNames, that do not have FontStyle Regular
          if (FontFamily.IsStyleAvailable(System.Drawing.FontStyle.Regular))
          {
            _Fontnames.Add(FontFamily.Name);
          }
        }
      }
    }

    private void Refill(IEnumerable<ISingleLanguageFont> Configuration)
    {
      // The font node is added as the first root and the size node as the second; GetFontNode and
      // GetSizeFactorNode depend on this order.
      _fontnode = new FontsEditorNodeFontname(this, Configuration, _Fontnames);
      UnderlyingModel.AddRootNode(_fontnode);
      _sizenode = new FontsEditorNodeSizeFaktor(this, Configuration);
      UnderlyingModel.AddRootNode(_sizenode);
    }

    internal string GetLanguageByColumnn(int nColumnIndex)
    {
      string language;
      if (!_dictColumnIndex2Language.TryGetValue(nColumnIndex, out language))
      {
        // Thrown for column 0 and for any index without a language column.
        throw new System.ArgumentOutOfRangeException("Invalid Columnindex");
      }
      return language;
    }

    internal ColumnIndices GetLogicalColumnIndex(int nColumnIndex)
    {
      if (nColumnIndex == 0)
      {
        return ColumnIndices.Naming;
      }
      if (_dictColumnIndex2Language.ContainsKey(nColumnIndex))
      {
        return ColumnIndices.Language;
      }
      throw new System.ArgumentOutOfRangeException("nColumnIndex");
    }

    internal FontsEditorNodeFontname GetFontNode()
    {
      // Returns null unless the sentinel holds at least two roots.
      if (Sentinel.ChildCount >= 2)
      {
        return (FontsEditorNodeFontname)Sentinel.GetChild(0);
      }
      return null;
    }

    internal FontsEditorNodeSizeFaktor GetSizeFactorNode()
    {
      if (Sentinel.ChildCount >= 2)
      {
        return (FontsEditorNodeSizeFaktor)Sentinel.GetChild(1);
      }
      return null;
    }

    /// <summary>
    /// Refreshes the font setting of the given language.
    /// </summary>
    internal void RefreshFontSetting(ISingleLanguageFont langSetting)
    {
      Debug.Assert(langSetting != null);
      // Pushes a setting changed elsewhere into the node and repaints its row without raising
      // FontSettingChanged, so the change is not echoed back to subscribers.
      _fontnode.SetSettingForLanguage(langSetting);

      RaiseChanged(CreateEventArgs(_fontnode));
    }

    internal void RefreshSizeSetting(ISingleLanguageFont langSetting)
    {
      Debug.Assert(langSetting != null);

      _sizenode.SetSettingForLanguage(langSetting);
      RaiseChanged(CreateEventArgs(_sizenode));
    }

    /// <summary>
    /// Refreshes the whole settings of the one given language.
    /// </summary>
    internal void RefreshWholeSetting(ISingleLanguageFont langSetting)
    {
      Debug.Assert(langSetting != null);


      _fontnode.SetSettingForLanguage(langSetting);

      RaiseChanged(CreateEventArgs(_fontnode));

      _sizenode.SetSettingForLanguage(langSetting);
      RaiseChanged(CreateEventArgs(_sizenode));
    }


    public event FontSettingEventHandler FontSettingChanged;
    public event SizeFactorEventHandler SizeFactorChanged;

    /// <summary>
    /// EventDriver. Must be called by nodes when the font setting is changed.
    /// </summary>
    /// <param name="node">The node on which the font setting has been changed.</param>
    /// <param name="language">The appropriate language for the new setting.</param>
    /// <param name="fontsetting">The new font setting.</param>
    public void RaiseFontSettingChanged(FontsEditorNodeBase node, string language, string fontsetting)
    {
      if (node == null)
      {
        throw new System.ArgumentNullException("node");
      }
      // The view is told about the row change first; subscribers then receive the language and the
      // new font name. With no subscriber, only the view is notified.
      RaiseChanged(CreateEventArgs(node));
      if (FontSettingChanged != null)
      {
        FontSettingChanged(language, fontsetting);
      }
    }

    public void RaiseSizeFactorChanged(FontsEditorNodeBase node, string language, float size)
    {
      if (node == null)
      {
        throw new System.ArgumentNullException("node");
      }

      RaiseChanged(CreateEventArgs(node));

      if (SizeFactorChanged != null)
      {
        SizeFactorChanged(language, size);
      }
    }

    private TreeTableModelEventArgs CreateEventArgs(FontsEditorNodeBase node)
    {
      Debug.Assert(node != null, "node != null");
      if (node == null)
      {
        throw new System.ArgumentNullException("node");
      }

      // A node without a parent is treated as a root under the sentinel. Given Refill's order, the
      // font root gets index 0 and the size root gets index 1.
      ITreeTableNode parent = (node.Parent != null) ? node.Parent : Sentinel;
      return new TreeTableModelEventArgs(parent, parent.GetIndex(node), node);
    }

  }
}

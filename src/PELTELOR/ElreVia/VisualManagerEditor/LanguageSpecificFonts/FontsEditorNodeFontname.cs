using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts
{
  public class FontsEditorNodeFontname : FontsEditorNodeBase
  {
    private LList<string> _Fontnames;
    /// <summary>
    /// Contains the individual font name settings for all languages.
    /// </summary>
    private FontNameSettingsSet _FontSettingsSet = new FontNameSettingsSet();

    /// <summary>
    /// This holds the last index either written or read; a value of -1 means the font name is empty
    /// or not in the list.
    /// </summary>
    private int _index = -1;                    // Fontname index

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public FontsEditorNodeFontname(FontsEditorModel model, IEnumerable<ISingleLanguageFont> availableLanguages, LList<string> Fontnames)
      : base(model)
    {
      _Fontnames = Fontnames;

      foreach (ISingleLanguageFont lang in availableLanguages)
      {
        // The same language listed twice ends with the later font name, because Add overwrites.
        _FontSettingsSet.Add(lang.Language, lang.Fontname);
      }
    }

    protected override void SetValueInDerivedNode(string language, object value)
    {
      // The editor returns a position in the font list rather than a name, so the cast expects a
      // boxed int.
      _index = (int)value;
      string settingnew = GetFontNameFromIndex(_index);

      _FontSettingsSet.Remove(language);
      _FontSettingsSet.Add(language, settingnew);
      Model.RaiseFontSettingChanged(this, language, settingnew);
    }

    /// <summary>
    /// Sets the font setting for the given language.
    /// </summary>
    /// <param name="languageSetting">Setting to set.</param>
    public void SetSettingForLanguage(ISingleLanguageFont languageSetting)
    {
      _FontSettingsSet.Remove(languageSetting.Language);
      _FontSettingsSet.Add(languageSetting.Language, languageSetting.Fontname);
    }

    /// <summary>
    /// The cell value is a list position, not a name; for example, "Arial" at position 3 of the
    /// font list gives 3. A font that is not in the list gives -1, and the renderer leaves that
    /// cell blank.
    /// </summary>
    protected override object GetSettingValueByLanguage(string language)
    {
      string fname = _FontSettingsSet.GetFontname(language);
      if (!string.IsNullOrEmpty(fname))
      {
        _index = GetIndexFromFontName(fname);
        return _index;
      }
      else
      {
        return -1;
      }
    }

    protected override string NamingData
    {
      get
      {
        return Strings.Fonts_Font;
      }
    }

    /// <summary>
    /// Convert Index to Fontname
    /// </summary>
    /// <param name="index">given Index</param>
    /// <returns></returns>
    private string GetFontNameFromIndex(int index)
    {
      // An index of -1 stands for "no font" and is mapped to an empty name.
      if (_Fontnames != null)
      {
        if (index == -1)
        {
          return string.Empty;
        }
        return _Fontnames[index];
      }
      return string.Empty;
    }

    /// <summary>
    /// Convert Fontname to Index
    /// </summary>
    /// <param name="stFontname">given Fontname</param>
    /// <returns></returns>
    private int GetIndexFromFontName(string stFontname)
    {
      if (_Fontnames != null)
      {
        int nItemnumber = 0;
        foreach (string st in _Fontnames)
        {
          if (st == stFontname)
          {
            return nItemnumber;
          }
          nItemnumber++;
        }
      }

      // Font not found
      return -1;
    }

  }// class FontsEditorNodeFontname
}

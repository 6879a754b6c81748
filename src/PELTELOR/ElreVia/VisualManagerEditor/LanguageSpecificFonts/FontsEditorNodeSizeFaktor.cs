/*
 * Holds one size factor per language for the size factor row. It reads from and writes to its
 * SizeFactorSettingsSet and reports each edit to the model.
 */
using System.Collections.Generic;
using System.Globalization;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts
{
  public class FontsEditorNodeSizeFaktor : FontsEditorNodeBase
  {
    /// <summary>
    /// Contains the individual size factor settings for all languages.
    /// </summary>
    private SizeFactorSettingsSet _SizeSettingsSet = new SizeFactorSettingsSet();

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public FontsEditorNodeSizeFaktor(FontsEditorModel model, IEnumerable<ISingleLanguageFont> availableLanguages)
      : base(model)
    {
      foreach (ISingleLanguageFont lang in availableLanguages)
      {
        _SizeSettingsSet.Add(lang.Language, lang.SizeFactor);
      }
    }

    protected override void SetValueInDerivedNode(string language, object value)
    {
      float settingnew = 0;

      // Text is parsed with the invariant culture, so "1.5" gives 1.5 and "abc" throws
      // FormatException. A float is taken as it is, and any other type leaves the value at 0.
      if (value is string)
      {
        settingnew = float.Parse((string)value, NumberFormatInfo.InvariantInfo);
      }
      else if (value is float)
      {
        settingnew = (float)value;
      }

      _SizeSettingsSet.Remove(language);
      _SizeSettingsSet.Add(language, settingnew);
      Model.RaiseSizeFactorChanged(this, language, settingnew);
    }

    protected override object GetSettingValueByLanguage(string language)
    {
      // Throws KeyNotFoundException for a language that was not in the constructor's configuration
      // and has not been set since.
      return _SizeSettingsSet.GetSizeFactor(language);
    }

    protected override string NamingData
    {
      get
      {
        return Strings.Fonts_SizeFactor;
      }
    }

    /// <summary>
    /// Sets the size factor setting for the given language.
    /// </summary>
    /// <param name="languageSetting">setting to set.</param>
    public void SetSettingForLanguage(ISingleLanguageFont languageSetting)
    {
      // Unlike an edit, this raises no event; the model's Refresh methods raise the row change
      // afterwards.
      _SizeSettingsSet.Remove(languageSetting.Language);
      _SizeSettingsSet.Add(languageSetting.Language, languageSetting.SizeFactor);
    }
  }
}

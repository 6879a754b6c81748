/*
 * Keeps per-language caches of font names and size factors in dictionaries keyed by language name.
 * Both classes reject a null language with ArgumentNullException in every method. Add overwrites
 * any existing entry, so Remove followed by Add acts as a replace. The getters throw
 * KeyNotFoundException for an unknown language.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts
{
  /// <summary>
  /// Contains the font names of all languages
  /// </summary>
  public class FontNameSettingsSet
  {
    /// <summary>
    /// Cache all Font Settings for each language
    /// key Language
    /// value FontName
    /// </summary>
    private Dictionary<string, string> _dict = new Dictionary<string, string>();

    public bool Contains(string language)
    {
      if (language == null)
      {
        throw new System.ArgumentNullException("language");
      }
      return _dict.ContainsKey(language);
    }

    public void Add(string language, string fontname)
    {
      if (language == null)
      {
        throw new System.ArgumentNullException("language");
      }
      // The indexer adds or replaces, so a duplicate language never throws; a null font name is
      // stored as it is.
      _dict[language] = fontname;
    }

    public void Remove(string language)
    {
      if (language == null)
      {
        throw new System.ArgumentNullException("language");
      }
      // Removing a language that is not present does nothing.
      _dict.Remove(language);
    }

    public string GetFontname(string language)
    {
      if (language == null)
      {
        throw new System.ArgumentNullException("language");
      }
      return _dict[language];
    }
  }

  public class SizeFactorSettingsSet
  {
    /// <summary>
    /// Cache all SizeFactors for each language
    /// key Language
    /// value SizeFactor
    /// </summary>
    private Dictionary<string, Single> _dict = new Dictionary<string, Single>();
    #region Methods

    public bool Contains(string language)
    {
      if (language == null)
      {
        throw new System.ArgumentNullException("language");
      }
      return _dict.ContainsKey(language);
    }

    public void Add(string language, Single size)
    {
      if (language == null)
      {
        throw new System.ArgumentNullException("language");
      }
      _dict[language] = size;
    }

    public void Remove(string language)
    {
      if (language == null)
      {
        throw new System.ArgumentNullException("language");
      }
      _dict.Remove(language);
    }

    public float GetSizeFactor(string language)
    {
      if (language == null)
      {
        throw new System.ArgumentNullException("language");
      }
      // No default is returned for a missing language; callers must ask only for languages that
      // were added.
      return _dict[language];
    }
    #endregion Methods

  }
}

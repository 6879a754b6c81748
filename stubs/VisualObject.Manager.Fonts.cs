// Host stand-in: PELTELOR.ElreVia.VisualObject, the manager's fonts per language and its font download configuration (plain data).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The fonts of one language in rows 1..n (row 1 is <see cref="Fontname"/>) and its size factor.</summary>
    public class SingleLanguageFont : IAdditionalFontsForLanguage
    {
        private readonly List<string> _additionalFonts = new List<string>();

        public SingleLanguageFont()
        {
        }

        public SingleLanguageFont(string stLanguage)
        {
            Language = stLanguage;
        }

        public string Language { get; set; }

        public string Fontname { get; set; } = string.Empty;

        public float SizeFactor { get; set; } = 1.0f;

        public string GetFont(int nRow)
        {
            if (nRow < 1)
                throw new ArgumentOutOfRangeException(nameof(nRow));
            if (nRow == 1)
                return Fontname;
            return nRow - 2 < _additionalFonts.Count ? _additionalFonts[nRow - 2] : string.Empty;
        }

        public void SetFont(int nRow, string stFont)
        {
            if (nRow < 1)
                throw new ArgumentOutOfRangeException(nameof(nRow));
            if (nRow == 1)
            {
                Fontname = stFont ?? string.Empty;
                return;
            }
            while (_additionalFonts.Count < nRow - 1)
                _additionalFonts.Add(string.Empty);
            _additionalFonts[nRow - 2] = stFont ?? string.Empty;
        }

        public IEnumerable<string> GetAllFontsEnumerable
        {
            get { return new[] { Fontname }.Concat(_additionalFonts).ToList(); }
        }

        public object Clone()
        {
            return ObjectCopier.Copy(this);
        }
    }

    public class LanguageFontsConfiguration : ILanguageFontsConfiguration2
    {
        private readonly List<SingleLanguageFont> _languages = new List<SingleLanguageFont>();

        public short NumberDisplayedFontRows { get; set; } = -1;

        public IEnumerable<ISingleLanguageFont> Configuration
        {
            get { return _languages.ToList(); }
        }

        public IEnumerable<IAdditionalFontsForLanguage> GetAllLanguagesWithAllFonts
        {
            get { return _languages.ToList(); }
        }

        public bool ContainsLanguage(string stLanguage)
        {
            return Find(stLanguage) != null;
        }

        public void AddLanguage(string stLanguage)
        {
            AddLanguage(new SingleLanguageFont(stLanguage));
        }

        /// <summary>Adds a copy of the setting; one of the same language is replaced in place.</summary>
        public void AddLanguage(ISingleLanguageFont setting)
        {
            if (setting == null)
                throw new ArgumentNullException(nameof(setting));
            SingleLanguageFont copy = ToSingleLanguageFont(setting);
            int nIndex = _languages.FindIndex(l => l.Language == setting.Language);
            if (nIndex >= 0)
                _languages[nIndex] = copy;
            else
                _languages.Add(copy);
        }

        public void DeleteLanguage(string stLanguage)
        {
            _languages.RemoveAll(l => l.Language == stLanguage);
        }

        public ISingleLanguageFont GetLanguageSetting(string stLanguage)
        {
            return Find(stLanguage);
        }

        public IAdditionalFontsForLanguage GetLanguageSettingWithAdditionalFonts(string stLanguage)
        {
            return Find(stLanguage);
        }

        public void ClearConfiguration()
        {
            _languages.Clear();
        }

        private SingleLanguageFont Find(string stLanguage)
        {
            return _languages.FirstOrDefault(l => l.Language == stLanguage);
        }

        private static SingleLanguageFont ToSingleLanguageFont(ISingleLanguageFont setting)
        {
            if (setting is SingleLanguageFont font)
                return ObjectCopier.Copy(font);
            SingleLanguageFont result = new SingleLanguageFont(setting.Language) { SizeFactor = setting.SizeFactor, Fontname = setting.Fontname ?? string.Empty };
            if (setting is IAdditionalFontsForLanguage additional)
            {
                int nRow = 1;
                foreach (string stFont in additional.GetAllFontsEnumerable)
                    result.SetFont(nRow++, stFont);
            }
            return result;
        }
    }

    public class FontDownloadConfig : IFontDownloadConfig
    {
        public FontDownloadSetting FontDownloadSetting { get; set; } = FontDownloadSetting.None;

        public string FontDownloadRange { get; set; } = string.Empty;
    }

    public class FontDownloadInfo : IFontDownloadInfo
    {
        public string Fontname { get; set; }

        public bool DownloadActiv { get; set; }

        public bool BehaviourForDownloadDefined { get; set; }
    }

    /// <summary>The download infos of fonts by name, in the order they were added.</summary>
    public class FontDownloadInfoSet : IFontDownloadInfoSet
    {
        private readonly List<string> _fontnames = new List<string>();
        private readonly Dictionary<string, IFontDownloadInfo> _infos = new Dictionary<string, IFontDownloadInfo>();

        public IEnumerable<IFontDownloadInfo> FontDownloadInfos
        {
            get { return _fontnames.Select(stName => _infos[stName]).ToList(); }
        }

        public void AddInfo(string stFontname, IFontDownloadInfo info)
        {
            if (stFontname == null)
                throw new ArgumentNullException(nameof(stFontname));
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            if (_infos.ContainsKey(stFontname))
                return;
            _fontnames.Add(stFontname);
            _infos[stFontname] = info;
        }

        public void AddRange(IDictionary<string, IFontDownloadInfo> infos)
        {
            foreach (KeyValuePair<string, IFontDownloadInfo> pair in infos)
                AddInfo(pair.Key, pair.Value);
        }

        public bool TryGetValue(string stFontname, out IFontDownloadInfo info)
        {
            info = null;
            return stFontname != null && _infos.TryGetValue(stFontname, out info);
        }
    }
}

/*
 * Stores and reads per-user editor options under two sub-keys of the user option root, and
 * recognizes option-change events that concern them. Strings and booleans are stored directly as
 * option values. The font download info set cannot be stored that way, so it is saved with the
 * binary archive writer, turned into Base64 text and stored as a string, and on read it is decoded
 * and loaded back through a private wrapper. Each property access fetches its sub-key again
 * through OptionStorage.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
	internal static class OptionsHelper
	{
		#region Option saving
		private const string SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";
		private const string SUB_KEY_STYLES = "{5A544FB7-B807-448a-AF2B-E87654D367AB}";
		/// <summary>
		/// Each access calls CreateSubKey on the user root again, so no key object is held between
		/// reads and writes.
		/// </summary>
		private static IOptionKey OptionKeyUser { get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); } }
		private static IOptionKey OptionKeyStylesUser { get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY_STYLES); } }
		private const string LAST_USED_VISUALIZATIONSTYLE = "LastUsedStyle";
		private const string FONT_DOWNLOAD_INFO = "Fontdownloadinformation";
		private const string DISPLAY_ALL_STYLE_VERSIONS = "DisplayAllStyleVersions";
		public const string UNICODE_STRINGS = "UnicodeStrings";
		public const string USE_OVERLAY = "UseOverlay";

		public static string LastUsedVisualizationStyle
		{
			// Returns null when the value is missing or is not stored as a string.
			get { return OptionKeyUser.HasValue(LAST_USED_VISUALIZATIONSTYLE, typeof(string)) ? (string)OptionKeyUser[LAST_USED_VISUALIZATIONSTYLE] : null; }
			set { OptionKeyUser[LAST_USED_VISUALIZATIONSTYLE] = value; }
		}

		public static IFontDownloadInfoSet FontDownloadActivationInfo
		{
			get
			{
				// Only a string value is treated as archived data, and anything else gives null.
				if (OptionKeyUser.HasValue(FONT_DOWNLOAD_INFO, typeof(string)))
				{
					ArchiveAsStringWrapper wrapper = new ArchiveAsStringWrapper((string)OptionKeyUser[FONT_DOWNLOAD_INFO]);
					return (IFontDownloadInfoSet)wrapper.LoadedObject;
				}
				return null;
			}
			set
			{
				// A null value reaches the wrapper's object constructor and throws
				// ArgumentNullException, and a value that is not IArchivable fails at the cast.
				OptionKeyUser[FONT_DOWNLOAD_INFO] = new ArchiveAsStringWrapper((IArchivable)value).SerializeString;
			}
		}

		internal static bool DisplayAllStyleVersions
		{
			get
			{
				// Gives false when the value is unset or is not a bool.
				return OptionKeyStylesUser.HasValue(DISPLAY_ALL_STYLE_VERSIONS, typeof(bool)) && (bool)OptionKeyStylesUser[DISPLAY_ALL_STYLE_VERSIONS];
			}
			set { OptionKeyStylesUser[DISPLAY_ALL_STYLE_VERSIONS] = value; }
		}
		internal static bool IsDisplayAllStylesOption(OptionEventArgs e)
		{
			// Matches a change on the styles sub-key when the event names this value or names no
			// value at all.
			return e.OptionKey != null && e.OptionKey.Name == SUB_KEY_STYLES && (e.Value == null || e.Value == DISPLAY_ALL_STYLE_VERSIONS);
		}
		internal static bool IsUseUnicodeStrings(OptionEventArgs e)
		{
			// Unlike the styles check, a null value does not match here.
			return e.OptionKey != null && e.OptionKey.Name == SUB_KEY && e.Value == UNICODE_STRINGS;
		}

		internal static bool IsUseOverlay(OptionEventArgs e)
		{
			return e.OptionKey != null && e.OptionKey.Name == SUB_KEY && e.Value == USE_OVERLAY;
		}

		/// <summary>
		/// Each instance works in one direction: the object constructor serves SerializeString, and
		/// the string constructor serves LoadedObject, so calling the other member throws or
		/// returns null.
		/// </summary>
		private class ArchiveAsStringWrapper
		{
			public ArchiveAsStringWrapper(IArchivable objToSave)
			{
				if (objToSave == null)
					throw new ArgumentNullException("objToSave");
				_objToSave = objToSave;
			}

			public ArchiveAsStringWrapper(string stSerialized)
			{
				this._stSerializeString = stSerialized;
			}

			public IArchivable LoadedObject
			{
				get
				{
					if (_stSerializeString == null)
						return null;
					// Undoes SerializeString by decoding Base64 to bytes and then reading them
					// with a binary archive reader.
					byte[] data = System.Convert.FromBase64String(_stSerializeString);
					IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
					ChunkedMemoryStream inputStream = new ChunkedMemoryStream(data);
					reader.Initialize(inputStream);
					return reader.Load();
				}
			}

			public string SerializeString
			{
				get
				{
					if (_objToSave == null)
						throw new InvalidOperationException("ob object for saving assigned");
					IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
					ChunkedMemoryStream outputStream = new ChunkedMemoryStream();
					writer.Initialize(outputStream, Encoding.UTF8);
					writer.Save(_objToSave);
					// The whole stream content is Base64-encoded so the archive can be kept as a
					// string option value.
					return System.Convert.ToBase64String(outputStream.ToArray());
				}
			}

			private IArchivable _objToSave;
			private string _stSerializeString;
		}
		#endregion

		public static readonly Guid WorkspaceObject = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
	}
}

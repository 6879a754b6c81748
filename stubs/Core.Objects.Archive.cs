// Host stand-in: the binary archive of the host (used for the clipboard and option values). It writes an
// object graph generically: type names, then the values of the fields (by reflection, as ObjectCopier).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;

namespace PELTELOR.ElreVia.Core.Objects
{
    internal static class BinaryArchive
    {
        public const int Magic = 0x56435241;
        public const byte Null = 0;
        public const byte Reference = 1;
        public const byte Value = 2;

        /// <summary>Fields written: all instance fields except [NonSerialized] ones, keyed by declaring type and name.</summary>
        public static IEnumerable<FieldInfo> ArchivedFields(Type type)
        {
            return ObjectCopier.GetFields(type).Where(f => !f.IsNotSerialized);
        }

        public static string FieldKey(FieldInfo field)
        {
            return field.DeclaringType.FullName + "." + field.Name;
        }

        public static bool IsHashed(Type type)
        {
            return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Dictionary<,>) || type.GetGenericTypeDefinition() == typeof(HashSet<>));
        }

        public static Type ResolveType(string stName)
        {
            return Type.GetType(stName,
                name => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name) ?? Assembly.Load(name),
                null, true);
        }
    }

    public class BinaryArchiveWriter : IArchiveWriter
    {
        private BinaryWriter _writer;
        private Dictionary<object, int> _ids;

        public void Initialize(Stream stream, Encoding encoding)
        {
            _writer = new BinaryWriter(stream, encoding, true);
            _writer.Write(BinaryArchive.Magic);
            _writer.Write(encoding.CodePage);
        }

        public void Save(IArchivable obj)
        {
            _ids = new Dictionary<object, int>(new ReferenceComparer());
            WriteValue(obj);
            _writer.Flush();
        }

        private void WriteValue(object value)
        {
            if (value == null || value is Delegate || value is IMetaObjectStub)
            {
                _writer.Write(BinaryArchive.Null);
                return;
            }
            Type type = value.GetType();
            if (!type.IsValueType && _ids.TryGetValue(value, out int nId))
            {
                _writer.Write(BinaryArchive.Reference);
                _writer.Write(nId);
                return;
            }
            _writer.Write(BinaryArchive.Value);
            _writer.Write(value is Type ? "System.Type" : value is Image ? "System.Drawing.Image" : type.AssemblyQualifiedName);
            switch (value)
            {
                case string s: _writer.Write(s); return;
                case bool b: _writer.Write(b); return;
                case byte b: _writer.Write(b); return;
                case sbyte b: _writer.Write(b); return;
                case char c: _writer.Write(c); return;
                case short n: _writer.Write(n); return;
                case ushort n: _writer.Write(n); return;
                case int n: _writer.Write(n); return;
                case uint n: _writer.Write(n); return;
                case long n: _writer.Write(n); return;
                case ulong n: _writer.Write(n); return;
                case float f: _writer.Write(f); return;
                case double d: _writer.Write(d); return;
                case decimal d: _writer.Write(d); return;
                case Guid g: _writer.Write(g.ToByteArray()); return;
                case DateTime t: _writer.Write(t.ToBinary()); return;
                case TimeSpan t: _writer.Write(t.Ticks); return;
                case Enum e: _writer.Write(Convert.ToInt64(e)); return;
                case Type t: _writer.Write(t.AssemblyQualifiedName); return;
                case Font f:
                    _writer.Write(f.FontFamily.Name);
                    _writer.Write(f.Size);
                    _writer.Write((int)f.Style);
                    _writer.Write((int)f.Unit);
                    return;
                case Image image:
                    using (MemoryStream png = new MemoryStream())
                    {
                        image.Save(png, ImageFormat.Png);
                        _writer.Write((int)png.Length);
                        _writer.Write(png.ToArray());
                    }
                    return;
            }
            if (value is MarshalByRefObject)
                throw new NotSupportedException("The archive cannot save a " + type.FullName);
            if (!type.IsValueType)
                _ids[value] = _ids.Count;
            if (value is Array array)
            {
                _writer.Write(array.Rank);
                for (int i = 0; i < array.Rank; i++)
                    _writer.Write(array.GetLength(i));
                foreach (object item in array)
                    WriteValue(item);
            }
            else if (BinaryArchive.IsHashed(type))
            {
                WriteValue(type.GetProperty("Comparer").GetValue(value));
                _writer.Write((int)type.GetProperty("Count").GetValue(value));
                if (value is IDictionary dictionary)
                {
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        WriteValue(entry.Key);
                        WriteValue(entry.Value);
                    }
                }
                else
                {
                    foreach (object item in (IEnumerable)value)
                        WriteValue(item);
                }
            }
            else
            {
                FieldInfo[] fields = BinaryArchive.ArchivedFields(type).ToArray();
                _writer.Write(fields.Length);
                foreach (FieldInfo field in fields)
                {
                    _writer.Write(BinaryArchive.FieldKey(field));
                    WriteValue(field.GetValue(value));
                }
            }
        }

        private class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }

    public class BinaryArchiveReader : IArchiveReader
    {
        private BinaryReader _reader;
        private List<object> _objects;

        public void Initialize(Stream stream)
        {
            BinaryReader header = new BinaryReader(stream, Encoding.ASCII, true);
            if (header.ReadInt32() != BinaryArchive.Magic)
                throw new InvalidDataException("Not a binary archive");
            _reader = new BinaryReader(stream, Encoding.GetEncoding(header.ReadInt32()), true);
        }

        public IArchivable Load()
        {
            _objects = new List<object>();
            return (IArchivable)ReadValue();
        }

        private object ReadValue()
        {
            byte tag = _reader.ReadByte();
            if (tag == BinaryArchive.Null)
                return null;
            if (tag == BinaryArchive.Reference)
                return _objects[_reader.ReadInt32()];
            string stType = _reader.ReadString();
            if (stType == "System.Type")
                return BinaryArchive.ResolveType(_reader.ReadString());
            if (stType == "System.Drawing.Image")
            {
                using (MemoryStream png = new MemoryStream(_reader.ReadBytes(_reader.ReadInt32())))
                using (Bitmap bitmap = new Bitmap(png))
                    return new Bitmap(bitmap);
            }
            Type type = BinaryArchive.ResolveType(stType);
            if (type == typeof(string)) return _reader.ReadString();
            if (type == typeof(bool)) return _reader.ReadBoolean();
            if (type == typeof(byte)) return _reader.ReadByte();
            if (type == typeof(sbyte)) return _reader.ReadSByte();
            if (type == typeof(char)) return _reader.ReadChar();
            if (type == typeof(short)) return _reader.ReadInt16();
            if (type == typeof(ushort)) return _reader.ReadUInt16();
            if (type == typeof(int)) return _reader.ReadInt32();
            if (type == typeof(uint)) return _reader.ReadUInt32();
            if (type == typeof(long)) return _reader.ReadInt64();
            if (type == typeof(ulong)) return _reader.ReadUInt64();
            if (type == typeof(float)) return _reader.ReadSingle();
            if (type == typeof(double)) return _reader.ReadDouble();
            if (type == typeof(decimal)) return _reader.ReadDecimal();
            if (type == typeof(Guid)) return new Guid(_reader.ReadBytes(16));
            if (type == typeof(DateTime)) return DateTime.FromBinary(_reader.ReadInt64());
            if (type == typeof(TimeSpan)) return new TimeSpan(_reader.ReadInt64());
            if (type.IsEnum) return Enum.ToObject(type, _reader.ReadInt64());
            if (type == typeof(Font))
                return new Font(_reader.ReadString(), _reader.ReadSingle(), (FontStyle)_reader.ReadInt32(), (GraphicsUnit)_reader.ReadInt32());
            if (type.IsArray)
            {
                int[] lengths = new int[_reader.ReadInt32()];
                for (int i = 0; i < lengths.Length; i++)
                    lengths[i] = _reader.ReadInt32();
                Array array = Array.CreateInstance(type.GetElementType(), lengths);
                _objects.Add(array);
                int[] indices = new int[lengths.Length];
                for (int n = 0; n < array.Length; n++)
                {
                    int nRest = n;
                    for (int d = lengths.Length - 1; d >= 0; d--)
                    {
                        indices[d] = nRest % lengths[d];
                        nRest /= lengths[d];
                    }
                    array.SetValue(ReadValue(), indices);
                }
                return array;
            }
            if (BinaryArchive.IsHashed(type))
            {
                int nIndex = _objects.Count;
                _objects.Add(null);
                object collection = Activator.CreateInstance(type, ReadValue());
                _objects[nIndex] = collection;
                int nCount = _reader.ReadInt32();
                MethodInfo add = type.GetMethod("Add");
                for (int i = 0; i < nCount; i++)
                {
                    if (collection is IDictionary dictionary)
                        dictionary.Add(ReadValue(), ReadValue());
                    else
                        add.Invoke(collection, new[] { ReadValue() });
                }
                return collection;
            }
            object obj = FormatterServices.GetUninitializedObject(type);
            if (!type.IsValueType)
                _objects.Add(obj);
            Dictionary<string, FieldInfo> fields = BinaryArchive.ArchivedFields(type).ToDictionary(BinaryArchive.FieldKey);
            int nFields = _reader.ReadInt32();
            for (int i = 0; i < nFields; i++)
            {
                string stKey = _reader.ReadString();
                object value = ReadValue();
                if (fields.TryGetValue(stKey, out FieldInfo field))
                    field.SetValue(obj, value);
            }
            return obj;
        }
    }
}

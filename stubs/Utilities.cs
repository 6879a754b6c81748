// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Utilities that the plug-in calls
// (collections, streams, files, editor positions, file dialog state and the exceptions of cancelled operations).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Utilities
{
    public class LList<T> : List<T>
    {
    }

    /// <summary>A memory stream (the host's keeps large data in chunks).</summary>
    public class ChunkedMemoryStream : MemoryStream
    {
        public ChunkedMemoryStream()
        {
        }

        public ChunkedMemoryStream(byte[] buffer)
            : base(buffer)
        {
        }
    }

    /// <summary>A file stream (the host's may encrypt the file; this one does not).</summary>
    public class AuthFileStream : FileStream
    {
        public AuthFileStream(string stPath, FileMode mode, FileAccess access)
            : base(stPath, mode, access)
        {
        }
    }

    public static class AuthFile
    {
        public static bool Exists(string stPath)
        {
            return File.Exists(stPath);
        }
    }

    public class CancelledByUserException : Exception
    {
        public CancelledByUserException()
        {
        }

        public CancelledByUserException(string stMessage)
            : base(stMessage)
        {
        }
    }

    public class SilentOperationCancelledException : Exception
    {
        public SilentOperationCancelledException()
        {
        }

        public SilentOperationCancelledException(string stMessage)
            : base(stMessage)
        {
        }
    }

    public class WrongEncryptionPasswordException : Exception
    {
        public WrongEncryptionPasswordException()
        {
        }

        public WrongEncryptionPasswordException(string stMessage)
            : base(stMessage)
        {
        }
    }

    /// <summary>Small helpers over sequences.</summary>
    public static class Fun
    {
        public static int Count<T>(IEnumerable<T> sequence)
        {
            return sequence.Count();
        }

        /// <summary>The first element; default(T) if there is none.</summary>
        public static T First<T>(IEnumerable<T> sequence)
        {
            return sequence.FirstOrDefault();
        }

        /// <summary>The element at <paramref name="index"/> (0-based).</summary>
        public static T Nth<T>(int index, IEnumerable<T> sequence)
        {
            return sequence.ElementAt(index);
        }
    }

    /// <summary>
    /// An editor position with a sub position: the position keeps its lower 48 bits, the sub position
    /// (e.g. a column or a text offset) takes the upper 16.
    /// </summary>
    public static class PositionHelper
    {
        private const long PositionMask = 0x0000FFFFFFFFFFFF;

        public static long CombinePosition(long lPosition, short sSubPosition)
        {
            return (lPosition & PositionMask) | ((long)(ushort)sSubPosition << 48);
        }

        public static void SplitPosition(long lCombined, out long lPosition, out short sSubPosition)
        {
            lPosition = lCombined & PositionMask;
            sSubPosition = (short)(lCombined >> 48);
        }
    }

    /// <summary>Keeps the folder, file name and filter of a file dialog per dialog id, for the session.</summary>
    public static class FileDialogHelper
    {
        private static readonly Dictionary<Guid, string[]> s_states = new Dictionary<Guid, string[]>();

        public static void RestoreState(FileDialog dialog, Guid dialogId)
        {
            if (s_states.TryGetValue(dialogId, out string[] state))
            {
                dialog.InitialDirectory = state[0];
                dialog.FileName = state[1];
                dialog.FilterIndex = int.Parse(state[2]);
            }
        }

        public static void StoreState(FileDialog dialog, Guid dialogId)
        {
            s_states[dialogId] = new[] { Path.GetDirectoryName(dialog.FileName), Path.GetFileName(dialog.FileName), dialog.FilterIndex.ToString() };
        }
    }
}

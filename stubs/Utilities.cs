// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Utilities that the plug-in calls
// (collections, streams, files and the exceptions of user-cancelled operations).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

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
}

// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Utilities that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class LList<T> : System.Collections.Generic.List<T>
    {
    }


    public class ChunkedMemoryStream : System.IO.MemoryStream
    {
    }

    public class AuthFileStream : System.IO.FileStream
    {
        public AuthFileStream(string stPath, System.IO.FileMode mode, System.IO.FileAccess access)
            : base(stPath, mode, access)
        {
        }
    }

    public static class AuthFile
    {
    }

    public class CancelledByUserException : Exception
    {
    }

    public class SilentOperationCancelledException : Exception
    {
    }

    public class WrongEncryptionPasswordException : Exception
    {
    }

    public static class Fun
    {
    }
}

// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.ImagePool that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ImagePool
{
    public interface IGlobalImagePoolObject
    {
    }

    public interface IImagePoolSearcher
    {
    }

    public interface IImagePoolSearcher2 : IImagePoolSearcher
    {
    }

    public interface IImagePoolInputAssistantHelper
    {
    }


    public interface IImagePoolItem
    {
    }

    public interface IImagePoolObject
    {
    }

    public interface IImagePoolObject3 : IImagePoolObject
    {
    }

    public enum AutoUpdateMode
    {
    }
}

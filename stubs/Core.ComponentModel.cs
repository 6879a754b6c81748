// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.ComponentModel that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public interface IDependencyInjectable
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InjectSingleInstanceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InjectMultipleInstancesAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InjectFrameFormAttribute : Attribute
    {
    }

    public interface ISharedSingleInstanceProvider<T>
    {
    }

    public interface ISingleInstanceProvider<T>
    {
    }

    public interface IMultipleInstancesProvider<T>
    {
    }

    public class ComponentModel
    {
    }

    public interface IWinFormWrapperProxy
    {
    }

}

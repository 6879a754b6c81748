// Host stand-in: PELTELOR.ElreVia.ImagePool, image pool objects and their search.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ImagePool
{
    public enum AutoUpdateMode
    {
        NoAutoUpdate,
        AutoUpdateWithoutNotification,
        AutoUpdateWithNotificationAndRequest
    }

    public interface IImagePoolItem
    {
        string ID { get; }

        string FileName { get; }

        /// <summary>The image; null when the item only links to a file that could not be loaded.</summary>
        Image Image { get; }
    }

    public interface IImagePoolObject : IObject
    {
        /// <summary>Whether an item has the id; <paramref name="nIndex"/> is its index, -1 when none.</summary>
        bool ContainsID(string stId, out int nIndex);

        /// <summary>The image of the item with the id, or null.</summary>
        Image GetImageFromID(string stId);
    }

    public interface IImagePoolObject3 : IImagePoolObject
    {
        IImagePoolItem AddNewItem(string stId, string stFileName, bool bLinkToFile, bool bEmbedImage, AutoUpdateMode autoUpdate);
    }

    /// <summary>The image pool of the whole project (outside any application).</summary>
    public interface IGlobalImagePoolObject : IImagePoolObject
    {
    }

    public interface IImagePoolSearcher
    {
        /// <summary>Searches from the given object: its application's pools, then the project's global pool.</summary>
        void Initialize(int nProjectHandle, Guid objectGuid, bool bIncludeOtherProjects);

        /// <summary>The pool that holds the image id ("Pool.Id" names the pool), or null.</summary>
        IImagePoolObject SearchForImagePool(string stImageId);
    }

    public interface IImagePoolSearcher2 : IImagePoolSearcher
    {
    }

    public interface IImagePoolInputAssistantHelper
    {
    }
}

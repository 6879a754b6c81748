// Host stand-in: PELTELOR.ElreVia.ImagePool, image pools as plain data for the object manager, and the search for the
// pool of an image id through the object manager.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using HostComponentModel = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ImagePool
{
    public class ImagePoolItem : IImagePoolItem
    {
        public ImagePoolItem(string stId, string stFileName, Image image)
        {
            ID = stId;
            FileName = stFileName ?? string.Empty;
            Image = image;
        }

        public string ID { get; }

        public string FileName { get; }

        public Image Image { get; }
    }

    /// <summary>An image pool: items with an id, the file they came from and the image.</summary>
    public class ImagePoolObject : ObjectBase, IImagePoolObject3
    {
        private readonly List<ImagePoolItem> _items = new List<ImagePoolItem>();

        public IEnumerable<IImagePoolItem> Items
        {
            get { return _items; }
        }

        public bool ContainsID(string stId, out int nIndex)
        {
            nIndex = _items.FindIndex(i => i.ID == stId);
            return nIndex >= 0;
        }

        /// <summary>The item's image; for an item that only links to its file, the image loaded from the file.</summary>
        public Image GetImageFromID(string stId)
        {
            ImagePoolItem item = _items.FirstOrDefault(i => i.ID == stId);
            if (item == null)
                return null;
            return item.Image ?? (File.Exists(item.FileName) ? LoadImage(item.FileName) : null);
        }

        /// <summary>
        /// Adds an item for the image file. With <paramref name="bEmbedImage"/> the image is loaded now and kept
        /// in the pool, otherwise only the file name is kept (<paramref name="bLinkToFile"/>).
        /// </summary>
        public IImagePoolItem AddNewItem(string stId, string stFileName, bool bLinkToFile, bool bEmbedImage, AutoUpdateMode autoUpdate)
        {
            if (!bLinkToFile && !bEmbedImage)
                throw new ArgumentException("An item must embed its image or link to its file");
            Image image = bEmbedImage ? LoadImage(stFileName) : null;
            return AddItem(new ImagePoolItem(stId, stFileName, image));
        }

        public IImagePoolItem AddItem(string stId, Image image)
        {
            return AddItem(new ImagePoolItem(stId, null, image ?? throw new ArgumentNullException(nameof(image))));
        }

        private IImagePoolItem AddItem(ImagePoolItem item)
        {
            if (string.IsNullOrEmpty(item.ID))
                throw new ArgumentException("An image pool item needs an id");
            if (ContainsID(item.ID, out _))
                throw new ArgumentException("The image pool already has an item " + item.ID);
            _items.Add(item);
            return item;
        }

        /// <summary>Loads the image into memory, so the file is not kept open.</summary>
        private static Image LoadImage(string stFileName)
        {
            using (FileStream stream = File.OpenRead(stFileName))
            using (Image image = Image.FromStream(stream))
                return new Bitmap(image);
        }
    }

    public class GlobalImagePoolObject : ImagePoolObject, IGlobalImagePoolObject
    {
    }

    /// <summary>
    /// Finds the pool of an image id: first the pools on the way from the object up to the top of the
    /// project (the pools beside the object and beside each of its parents), then the global pools.
    /// "Pool.Id" (or "Library.Pool.Id") only looks in the pools named Pool.
    /// </summary>
    public class ImagePoolSearcher : IImagePoolSearcher2
    {
        private int _nProjectHandle = -1;
        private Guid _objectGuid;
        private bool _bIncludeOtherProjects;

        public void Initialize(int nProjectHandle, Guid objectGuid, bool bIncludeOtherProjects)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _bIncludeOtherProjects = bIncludeOtherProjects;
        }

        public IImagePoolObject SearchForImagePool(string stImageId)
        {
            if (string.IsNullOrEmpty(stImageId))
                return null;
            string[] parts = stImageId.Split('.');
            string stId = parts[parts.Length - 1];
            string stPoolName = parts.Length > 1 ? parts[parts.Length - 2] : null;
            IObjectManager objectManager = HostComponentModel.Singleton.Create<IObjectManager>();

            foreach (IMetaObjectStub stub in CandidatePools(objectManager))
            {
                if (stPoolName != null && stub.Name != stPoolName)
                    continue;
                IImagePoolObject pool = (IImagePoolObject)objectManager.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
                if (pool.ContainsID(stId, out _))
                    return pool;
            }
            return null;
        }

        private IEnumerable<IMetaObjectStub> CandidatePools(IObjectManager objectManager)
        {
            List<IMetaObjectStub> result = new List<IMetaObjectStub>();
            IMetaObjectStub current = objectManager.ExistsObject(_nProjectHandle, _objectGuid) ? objectManager.GetMetaObjectStub(_nProjectHandle, _objectGuid) : null;
            while (current != null)
            {
                IEnumerable<Guid> siblings = current.ParentObjectGuid == Guid.Empty
                    ? objectManager.GetAllObjects(_nProjectHandle).Where(g => objectManager.GetMetaObjectStub(_nProjectHandle, g).ParentObjectGuid == Guid.Empty)
                    : objectManager.GetMetaObjectStub(_nProjectHandle, current.ParentObjectGuid).SubObjectGuids;
                result.AddRange(siblings.Select(g => objectManager.GetMetaObjectStub(_nProjectHandle, g)).Where(IsPool));
                current = current.ParentObjectGuid == Guid.Empty ? null : objectManager.GetMetaObjectStub(_nProjectHandle, current.ParentObjectGuid);
            }
            List<int> projects = new List<int> { _nProjectHandle };
            if (_bIncludeOtherProjects)
            {
                IEngine engine = HostComponentModel.Singleton.Create<IEngine9>() ?? HostComponentModel.Singleton.Create<IEngine>();
                projects.AddRange(engine.Projects.Projects.Select(p => p.Handle).Where(h => h != _nProjectHandle));
            }
            foreach (int nHandle in projects)
            {
                result.AddRange(objectManager.GetAllObjects(nHandle)
                    .Select(g => objectManager.GetMetaObjectStub(nHandle, g))
                    .Where(s => typeof(IGlobalImagePoolObject).IsAssignableFrom(s.ObjectType)));
            }
            return result.Distinct(new StubComparer());
        }

        private static bool IsPool(IMetaObjectStub stub)
        {
            return typeof(IImagePoolObject).IsAssignableFrom(stub.ObjectType);
        }

        private class StubComparer : IEqualityComparer<IMetaObjectStub>
        {
            public bool Equals(IMetaObjectStub x, IMetaObjectStub y)
            {
                return x.ProjectHandle == y.ProjectHandle && x.ObjectGuid == y.ObjectGuid;
            }

            public int GetHashCode(IMetaObjectStub obj)
            {
                return obj.ObjectGuid.GetHashCode();
            }
        }
    }
}

// Host stand-in: the option storage of the host, in memory (one root key per OptionRoot; the project root per primary project).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Options
{
    public class HostOptionStorage : IOptionStorage
    {
        private readonly Dictionary<Tuple<OptionRoot, int>, OptionKey> _roots = new Dictionary<Tuple<OptionRoot, int>, OptionKey>();

        public event OptionEventHandler OptionChanged;

        public IOptionKey GetRootKey(OptionRoot root)
        {
            int nProjectHandle = root == OptionRoot.Project
                ? ComponentModel.ComponentModel.Singleton.Create<IEngine9>()?.Projects.PrimaryProject?.Handle ?? -1
                : -1;
            Tuple<OptionRoot, int> rootKey = Tuple.Create(root, nProjectHandle);
            if (!_roots.TryGetValue(rootKey, out OptionKey key))
                _roots[rootKey] = key = new OptionKey(this, root.ToString());
            return key;
        }

        internal void RaiseOptionChanged(OptionKey key, string stValueName)
        {
            OptionChanged?.Invoke(this, new OptionEventArgs(key, stValueName));
        }
    }

    public class OptionKey : IOptionKey
    {
        private readonly HostOptionStorage _storage;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly Dictionary<string, OptionKey> _subKeys = new Dictionary<string, OptionKey>();

        internal OptionKey(HostOptionStorage storage, string stName)
        {
            _storage = storage;
            Name = stName;
        }

        public string Name { get; }

        /// <summary>Setting a value raises the storage's OptionChanged (value name as the event's Value).</summary>
        public object this[string stValueName]
        {
            get { return _values.TryGetValue(stValueName, out object value) ? value : null; }
            set
            {
                _values[stValueName] = value;
                _storage.RaiseOptionChanged(this, stValueName);
            }
        }

        public bool HasValue(string stValueName, Type valueType)
        {
            return _values.TryGetValue(stValueName, out object value) && valueType.IsInstanceOfType(value);
        }

        public IOptionKey CreateSubKey(string stName)
        {
            if (!_subKeys.TryGetValue(stName, out OptionKey key))
                _subKeys[stName] = key = new OptionKey(_storage, stName);
            return key;
        }
    }
}

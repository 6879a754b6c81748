/*
 * Holds a set of client references in a dictionary whose values are always null, so membership
 * follows the reference type's equality and hashing. Every method rejects a null client with
 * ArgumentNullException.
 */
using PELTELOR.ElreVia.VisualObject;

using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
    public class VisualizationClientReferencesSet
    {
		private Dictionary<IVisualizationClientsReference, object> _dict = new Dictionary<IVisualizationClientsReference, object>();

		public bool Contains(IVisualizationClientsReference client)
		{
			if (client == null)
			{
				throw new ArgumentNullException(nameof(client));
			}

			return _dict.ContainsKey(client);
		}

		public void Add(IVisualizationClientsReference client)
		{
			if (client == null)
			{
				throw new ArgumentNullException(nameof(client));
			}

			// Assigning through the indexer means adding a client that is already present leaves
			// one entry and raises no error.
			_dict[client] = null;
		}

		public void Remove(IVisualizationClientsReference client)
		{
			if (client == null)
			{
				throw new ArgumentNullException(nameof(client));
			}

			// Removing a client that is not in the set does nothing.
			_dict.Remove(client);
		}
	}
}

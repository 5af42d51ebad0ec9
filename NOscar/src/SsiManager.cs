using System;
using System.Collections;

namespace Cynovo.NOscar {
	/// <summary>
	/// Holds the server-side list that the server sent in its <see cref="SsiDataSnac"/>.
	/// </summary>
	public sealed class SsiManager {
		ISnacConnection connection;
		ArrayList items = new ArrayList ();

		/// <summary>
		/// Gets a copy of the items of the server-side list.
		/// </summary>
		public SsiItem[] Items {
			// The copy is taken under the lock, so callers enumerate without holding it.
			get { lock (items) return (SsiItem[]) items.ToArray (typeof (SsiItem)); }
			}

		internal ISnacConnection Connection {
			get { return connection; }
			}

		internal void Load (ISnacConnection connection, SsiItem[] newItems)
			{
			lock (items) {
				this.connection = connection;
				items.Clear ();
				items.AddRange (newItems);
				}
			}

		internal void Replace (SsiItem item)
			{
			lock (items) {
				for (int i = 0; i < items.Count; i++) {
					SsiItem old = (SsiItem) items [i];
					// Every item with the same group and buddy id is replaced. An item not found
					// is not added.
					if (old.GroupID == item.GroupID && old.BuddyID == item.BuddyID)
						items [i] = item;
					}
				}
			}
		}

	/// <summary>
	/// The groups of the server-side list.
	/// </summary>
	public sealed class BuddyGroupCollection : IEnumerable {
		BuddyManager manager;

		public BuddyGroupCollection (BuddyManager manager)
			{ this.manager = manager; }

		public IEnumerator GetEnumerator ()
			{
			ArrayList groups = new ArrayList ();
			foreach (SsiItem item in manager.Ssi.Items) {
				// An item with GroupID 0 is never listed as a group.
				if (item.Type == SsiItemType.BuddyGroup && item.GroupID != 0)
					groups.Add (new BuddyGroup (manager, item));
				}
			return groups.GetEnumerator ();
			}
		}

	/// <summary>
	/// The buddies (<see cref="SsiItem"/>s) of a group, or those without a group.
	/// </summary>
	public sealed class BuddyCollection : IEnumerable {
		BuddyManager manager;
		ushort groupID;

		/// <summary>
		/// groupID stays 0, so this lists the buddies whose GroupID is 0.
		/// </summary>
		public BuddyCollection (BuddyManager manager)
			{ this.manager = manager; }

		public BuddyCollection (BuddyGroup group)
			{
			manager = group.manager;
			groupID = group.GroupID;
			}

		public IEnumerator GetEnumerator ()
			{
			ArrayList buddies = new ArrayList ();
			// Without a manager the enumeration is empty.
			if (manager != null) {
				foreach (SsiItem item in manager.Ssi.Items) {
					if (item.Type == SsiItemType.Buddy && item.GroupID == groupID)
						buddies.Add (item);
					}
				}
			return buddies.GetEnumerator ();
			}
		}
}

using System;
using System.Collections;

namespace Cynovo.NOscar {
	/// <summary>
	/// Represents a group of buddies.
	/// </summary>
    public sealed class BuddyGroup : IEnumerable {
		internal BuddyManager manager;
		internal ushort groupID;
		private string name;
		private BuddyCollection buddies;

		/// <summary>
		/// Initializes a new instance of the <see cref="BuddyGroup"/> class.
		/// </summary>
		public BuddyGroup (string name)
			{
			if (name == null) throw new ArgumentNullException ("name");
			this.name = name;
			}
		
		/// <summary>
		/// Groups read from the server list carry their manager and ID; groups built from a name
		/// have neither, so renaming them does nothing.
		/// </summary>
		internal BuddyGroup (BuddyManager manager, SsiItem item)
			{
			this.manager = manager;
			this.name = item.Name;
			this.groupID = item.GroupID;
			}

		/// <summary>
		/// Gets the name of this group.
		/// </summary>
		public string Name
			{
			get { return name; }
			}

		public void ChangeName (string newName, EventHandler callback)
			{
			if (newName == null) throw new ArgumentNullException ("newName");
			if (manager == null) return;

			// The local name changes at once; the callback runs only after the server
			// acknowledges.
			name = newName;
			// Buddy ID 0 selects the group item itself.
			manager.ChangeName (groupID, 0, newName, callback);
			}

		/// <summary>
		/// Gets the unique id for this group.
		/// </summary>
		/// <remarks>This value is unique for each group on the client's contact list.</remarks>
		public ushort GroupID
			{
			get { return groupID; }
			}

		public BuddyCollection Buddies
			{
			// Created on first use.
			get { if (buddies == null) buddies = new BuddyCollection (this); return buddies; }
			}

		IEnumerator IEnumerable.GetEnumerator ()
			{
			return Buddies.GetEnumerator ();
			}

		/// <summary>
		/// Converts this <see cref="BuddyGroup"/> to an equivalent string representation.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the contents of this instance.</returns>
		public override string ToString() {
			return string.Format ("[BuddyGroup: ID = {0}, Name = {1}]", groupID, name);
		}
	}
}

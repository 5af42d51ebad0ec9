/*
 * Presents the server-side stored list through an SsiManager. Group and groupless-buddy
 * collections are created on first use and kept until Dispose. ChangeName rebuilds a stored item
 * under a new name while keeping its attribute bytes. It sends the item to the server and updates
 * the local copy only when the server acknowledges it. AllBuddies walks every group's buddies and
 * then the groupless ones. After Dispose, the Ssi accessor throws.
 */
using System;
using System.Collections;
using System.IO;

namespace Cynovo.NOscar
{
    public sealed class BuddyManager:IDisposable
    {
        SsiManager ssi;
        BuddyGroupCollection groups;
        BuddyCollection grouplessBuddies;

        public BuddyManager(SsiManager ssi)
        {
            if (ssi == null)
                throw new ArgumentNullException("ssi");
            this.ssi = ssi;
        }

        public void Dispose()
        {
            ssi = null;
            groups = null;
            grouplessBuddies = null;
        }

        /// <summary>
        /// Callers reach the SsiManager here so that use after Dispose throws
        /// ObjectDisposedException instead of failing on null.
        /// </summary>
        internal SsiManager Ssi {
            get {
                if (ssi == null)
                    throw new ObjectDisposedException("BuddyManager");
                return ssi;
            }
        }

        /// <summary>
        /// Created lazily on first access and reused until Dispose clears it.
        /// </summary>
        public BuddyGroupCollection Groups {
            get {
                if (groups == null) {
                    groups = new BuddyGroupCollection(this);
                }
                return groups;
            }
        }

        public BuddyCollection GrouplessBuddies {
            get {
                if (grouplessBuddies == null) {
                    grouplessBuddies = new BuddyCollection(this);
                }
                return grouplessBuddies;
            }
        }

        /// <summary>
        /// Renames an item of the server-side list; the callback gets the server's SsiAckSnac.
        /// </summary>
        internal void ChangeName(ushort groupID, ushort buddyID, string newName, EventHandler callback)
        {
            // Finds the first item whose group and buddy IDs both match. If none matches, nothing
            // is sent and the callback never runs.
            foreach (SsiItem item in Ssi.Items) {
                if (item.GroupID != groupID || item.BuddyID != buddyID)
                    continue;
                // The old item's attribute data is kept so that only the name changes.
                byte[] data = item.Data.ToByteArray();
                MemoryStream stream = new MemoryStream();
                new SsiItem(newName, groupID, buddyID, item.Type).WriteBytes(stream);
                // Drops the trailing two-byte data length of the freshly written item, which has
                // no data. The correct length and the old data are appended next; for 10 data
                // bytes that is 0x000A followed by the 10 bytes.
                stream.SetLength(stream.Length - 2);
                stream.Write(NetworkBitConverter.GetBytes((ushort)data.Length), 0, 2);
                stream.Write(data, 0, data.Length);
                SsiItem renamed = new SsiItem(stream.ToArray(), 0, (int)stream.Length);
                // Only an SsiAckSnac reply updates the local list and invokes the callback. Any
                // other reply leaves both untouched.
                SendSnacSequence.SendSnac(Ssi.Connection, new SsiModifyItemsSnac(new SsiItem[] { renamed }), null, delegate(object sender, SnacEventArgs e) {
                    if (e.Snac is SsiAckSnac) {
                        Ssi.Replace(renamed);
                        if (callback != null)
                            callback(this, e);
                    }
                });
                // Only the first matching item is renamed.
                return;
            }
        }

        /// <summary>
        /// Each access returns a new enumerable that reads the live Groups and GrouplessBuddies
        /// collections.
        /// </summary>
        public IEnumerable AllBuddies {
            get { return new FullBuddyList(this); }
        }
        
        sealed class FullBuddyList : IEnumerable
        {
            BuddyManager m;
            
            public FullBuddyList(BuddyManager m)
            {
                this.m = m;
            }
            
            public IEnumerator GetEnumerator()
            {
                return new FullBuddyListEnumerator(m);
            }
        }
        
        sealed class FullBuddyListEnumerator : IEnumerator
        {
            BuddyManager m;
            IEnumerator groupEnumerator;
            IEnumerator buddyEnumerator;
            
            public FullBuddyListEnumerator(BuddyManager m)
            {
                this.m = m;
                Reset();
            }
            
            public object Current {
                get {return buddyEnumerator.Current;}
            }
            
            public void Reset()
            {
                groupEnumerator = m.Groups.GetEnumerator();
                buddyEnumerator = null;
            }
            
            /// <summary>
            /// Advances to the next group whenever the current buddy enumerator is absent or
            /// exhausted, so empty groups are skipped. After the last group it switches to the
            /// groupless buddies and sets groupEnumerator to null to mark that phase. When those
            /// run out, it returns false. With groups A(2 buddies), B(0) and 1 groupless buddy, it
            /// yields A's two, skips B, yields the groupless one, then returns false.
            /// </summary>
            public bool MoveNext()
            {
                while (buddyEnumerator == null || !buddyEnumerator.MoveNext()) {
                    buddyEnumerator = null;
                    if (groupEnumerator == null)
                        return false;
                    if (groupEnumerator.MoveNext()) {
                        buddyEnumerator = ((IEnumerable)groupEnumerator.Current).GetEnumerator();
                    } else {
                        groupEnumerator = null;
                        buddyEnumerator = m.GrouplessBuddies.GetEnumerator();
                    }
                }
                return true;
            }
        }
    }
}

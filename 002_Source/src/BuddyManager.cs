using System;
using System.Collections;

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

        internal SsiManager Ssi {
            get {
                if (ssi == null)
                    throw new ObjectDisposedException("BuddyManager");
                return ssi;
            }
        }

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

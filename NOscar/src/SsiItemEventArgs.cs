using System;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Contains information about <see cref="SsiItem"/> events.
	/// </summary>
	public class SsiItemEventArgs : EventArgs
	{
		SsiItem item;
		
		/// <summary>
		/// Not checked by the constructor, so this may be null.
		/// </summary>
		public SsiItem Item {
			get { return item; }
		}
		
		public SsiItemEventArgs(SsiItem item)
		{
			this.item = item;
		}
	}
}

using System;
using System.IO;
using System.Collections;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Indicate a buddy has moved online.
	/// </summary>
	public sealed class UserMovedOnlineSnac : Snac
	{
		/// <summary>
		/// The SNAC family for this SNAC.
		/// </summary>
		public static ushort SnacFamily = 0x0003;
		
		/// <summary>
		/// The SNAC type for this SNAC.
		/// </summary>
		public static ushort SnacType = 0x000B;

		UserInfo[] userInfo;
		
		public UserMovedOnlineSnac(UserInfo[] userInfo)
			: base(SnacFamily, SnacType)
		{
			// Set through the property so that a null array is rejected.
			this.UserInfo = userInfo;
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="UserMovedOnlineSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		public UserMovedOnlineSnac(byte[] data)
			: this(data, 0, data.Length)
		{
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="UserMovedOnlineSnac"/> class.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <param name="count"></param>
		public UserMovedOnlineSnac(byte[] data, int index, int count)
			: base(data, index, count)
		{
			// Blocks are packed without a count and parsed until the body's end.
			int dataIndex = index + base.GetByteLength();
			ArrayList newUserInfo = new ArrayList();
			while(dataIndex < index + count) {
				// Each block receives the remaining byte count to check its bounds.
				newUserInfo.Add(new UserInfo(data, dataIndex, count + index - dataIndex));
				// Moves on by the block's computed size, which must match what it read.
				dataIndex += ((UserInfo)newUserInfo[newUserInfo.Count-1]).GetByteLength();			
			}
			// With no body bytes the result is an empty array.
			userInfo = (UserInfo[])newUserInfo.ToArray(typeof(UserInfo));
		}
		

		/// <summary>
		/// Gets the number of bytes needed for the binary representation of this SNAC.
		/// </summary>
		/// <returns>An <see cref="int"/> indicating a number of bytes.</returns>
		public override int GetByteLength()
		{
			// Header plus the blocks alone, with no count field.
			int size = base.GetByteLength();
			foreach (UserInfo userInfo in this.userInfo)
			{
				size += userInfo.GetByteLength();
			}
			return size;
		}
		
		
		/// <summary>
		/// Writes the binary representation of this SNAC to an output stream.
		/// </summary>
		/// <param name="stream">The stream that the binary representation of this SNAC will be written to.</param>
		public override void WriteBytes(Stream stream)
		{
			base.WriteBytes(stream);
			foreach (UserInfo userInfo in this.userInfo)
			{
				userInfo.WriteBytes(stream);
			}
		}
		
		
		/// <summary>
		/// The users in this SNAC. A null value is rejected.
		/// </summary>
		public UserInfo[] UserInfo
		{
			get { return userInfo; }
			set { 
				if (value == null) throw new ArgumentNullException("userInfo");
				userInfo = value; 
			}
		}
	}
}

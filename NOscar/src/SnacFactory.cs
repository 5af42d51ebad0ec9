/*
 * Turns raw bytes into the matching typed SNAC object: CreateSnac reads the family from the two
 * bytes at index and the type from the next two, both in network byte order, then tests each
 * class's static SnacFamily and SnacType pair in sequence and hands the unchanged data, index and
 * count to the first class that matches. Because the whole range including the header is passed
 * on, each constructor parses the header again through its base class. If fewer than four bytes
 * follow index, the header reads throw before any check runs. Any pair with no match falls through
 * to a DataSnac, so unknown SNACs still yield an object.
 */
namespace Cynovo.NOscar {
	/// <summary>
	/// Creates a new object of type <see cref="Snac"/> which has been parsed from a byte sequence.
	/// </summary>
    public sealed class SnacFactory {
        /// <summary>
        /// Creates a new object of type <see cref="Snac"/> which has been parsed from a byte sequence.
        /// </summary>
        /// <param name="data">The byte sequence which contains the SNAC.</param>
        /// <param name="index">The zero-based index of the first byte belonging to the provided SNAC.</param>
        public Snac CreateSnac (byte[] data, int index, int count)
            {
			// first, get the snac family
			ushort family = NetworkBitConverter.ToUInt16 (data, index);

			// secondly, get the snac type
			ushort type = NetworkBitConverter.ToUInt16 (data, index + 2);
			
			// The first matching pair returns at once; if two classes were ever given the same
			// pair, only the earlier check would be reached. For example, bytes 00 17 00 06 at
			// index give family 0x0017 and type 0x0006 and produce a KeyRequestSnac.
			if (family == KeyRequestSnac.SnacFamily && type == KeyRequestSnac.SnacType)
				return new KeyRequestSnac (data, index, count);
			
			// The factory does not check count against the header; each constructor decides how
			// far into the range it reads.
			if (family == KeyResponseSnac.SnacFamily && type == KeyResponseSnac.SnacType)
				return new KeyResponseSnac (data, index, count);
			
			// The four login classes here share family 0x0017 and differ only in type: 0x0006 and
			// 0x0007 for the key exchange, 0x0002 and 0x0003 for authentication.
			if (family == AuthenticationRequestSnac.SnacFamily && type == AuthenticationRequestSnac.SnacType)
				return new AuthenticationRequestSnac (data, index, count);
			
			if (family == AuthenticationResponseSnac.SnacFamily && type == AuthenticationResponseSnac.SnacType)
				return new AuthenticationResponseSnac (data, index, count);
			
			// The next five checks share family 0x0001, so the type alone separates server ready
			// (0x0003), client versions (0x0017), server versions (0x0018), message of the day
			// (0x0013) and rate info request (0x0006).
			if (family == ServerReadySnac.SnacFamily && type == ServerReadySnac.SnacType)
				return new ServerReadySnac (data, index, count);
			
			if (family == ClientVersionsSnac.SnacFamily && type == ClientVersionsSnac.SnacType)
				return new ClientVersionsSnac (data, index, count);
			
			if (family == ServerVersionsSnac.SnacFamily && type == ServerVersionsSnac.SnacType)
				return new ServerVersionsSnac (data, index, count);
			
			if (family == MessageOfTheDaySnac.SnacFamily && type == MessageOfTheDaySnac.SnacType)
				return new MessageOfTheDaySnac (data, index, count);
			
			if (family == RateInfoRequestSnac.SnacFamily && type == RateInfoRequestSnac.SnacType)
				return new RateInfoRequestSnac (data, index, count);
			
			if (family == RateInfoSnac.SnacFamily && type == RateInfoSnac.SnacType)
				return new RateInfoSnac (data, index, count);
			
			if (family == RateAckSnac.SnacFamily && type == RateAckSnac.SnacType)
				return new RateAckSnac (data, index, count);

			if (family == IcbmRequestParameterInfoSnac.SnacFamily && type == IcbmRequestParameterInfoSnac.SnacType)
				return new IcbmRequestParameterInfoSnac (data, index, count);
			
			if (family == IcbmParameterInfoSnac.SnacFamily && type == IcbmParameterInfoSnac.SnacType)
				return new IcbmParameterInfoSnac (data, index, count);
			
			if (family == IcbmSetParameterInfoSnac.SnacFamily && type == IcbmSetParameterInfoSnac.SnacType)
				return new IcbmSetParameterInfoSnac (data, index, count);
			
			if (family == LocationRightsRequestSnac.SnacFamily && type == LocationRightsRequestSnac.SnacType)
				return new LocationRightsRequestSnac (data, index, count);
			
			if (family == LocationRightsSnac.SnacFamily && type == LocationRightsSnac.SnacType)
				return new LocationRightsSnac (data, index, count);
			
			if (family == SsiRightsRequestSnac.SnacFamily && type == SsiRightsRequestSnac.SnacType)
				return new SsiRightsRequestSnac (data, index, count);
			
			if (family == SsiRightsSnac.SnacFamily && type == SsiRightsSnac.SnacType)
				return new SsiRightsSnac (data, index, count);
			
			if (family == ActivateSsiSnac.SnacFamily && type == ActivateSsiSnac.SnacType)
				return new ActivateSsiSnac (data, index, count);
			
			if (family == MyInfoRequestSnac.SnacFamily && type == MyInfoRequestSnac.SnacType)
				return new MyInfoRequestSnac (data, index, count);
			
			if (family == ClientReadySnac.SnacFamily && type == ClientReadySnac.SnacType)
				return new ClientReadySnac (data, index, count);
			
			if (family == OutgoingIcbmSnac.SnacFamily && type == OutgoingIcbmSnac.SnacType)
				return new OutgoingIcbmSnac (data, index, count);
			
			if (family == IncomingIcbmSnac.SnacFamily && type == IncomingIcbmSnac.SnacType)
				return new IncomingIcbmSnac (data, index, count);
			
			if (family == IcbmErrorSnac.SnacFamily && type == IcbmErrorSnac.SnacType)
				return new IcbmErrorSnac (data, index, count);
			
			if (family == ImAckSnac.SnacFamily && type == ImAckSnac.SnacType)
				return new ImAckSnac (data, index, count);
			
			if (family == SendTypingStateSnac.SnacFamily && type == SendTypingStateSnac.SnacType)
				return new SendTypingStateSnac (data, index, count);
			
			if (family == IcqMetaInfoSnac.SnacFamily && type == IcqMetaInfoRequestSnac.SnacType)
				return new IcqMetaInfoRequestSnac (data, index, count);
			
			if (family == IcqMetaInfoSnac.SnacFamily && type == IcqMetaInfoResponseSnac.SnacType)
				return new IcqMetaInfoResponseSnac (data, index, count);

			if (family == SsiDataRequestSnac.SnacFamily && type == SsiDataRequestSnac.SnacType)
				return new SsiDataRequestSnac (data, index, count);
			
			if (family == SsiDataSnac.SnacFamily && type == SsiDataSnac.SnacType)
				return new SsiDataSnac (data, index, count);
			
			if (family == SsiDataCheckSnac.SnacFamily && type == SsiDataCheckSnac.SnacType)
				return new SsiDataCheckSnac (data, index, count);
			
			if (family == SsiUnchangedSnac.SnacFamily && type == SsiUnchangedSnac.SnacType)
				return new SsiUnchangedSnac (data, index, count);
			
			if (family == SsiCreateItemsSnac.SnacFamily && type == SsiCreateItemsSnac.SnacType)
				return new SsiCreateItemsSnac (data, index, count);
			
			if (family == SsiModifyItemsSnac.SnacFamily && type == SsiModifyItemsSnac.SnacType)
				return new SsiModifyItemsSnac (data, index, count);
			
			if (family == SsiDeleteItemsSnac.SnacFamily && type == SsiDeleteItemsSnac.SnacType)
				return new SsiDeleteItemsSnac (data, index, count);
			
			if (family == SsiAckSnac.SnacFamily && type == SsiAckSnac.SnacType)
				return new SsiAckSnac (data, index, count);
			
			if (family == AuthorizationRequestSnac.SnacFamily && type == AuthorizationRequestSnac.SnacType)
				return new AuthorizationRequestSnac (data, index, count);
			
			if (family == UserMovedOnlineSnac.SnacFamily && type == UserMovedOnlineSnac.SnacType)
				return new UserMovedOnlineSnac (data, index, count);
			
			if (family == UserMovedOfflineSnac.SnacFamily && type == UserMovedOfflineSnac.SnacType)
				return new UserMovedOfflineSnac (data, index, count);

			// Reached when no pair matched; the bytes are kept as a generic DataSnac rather than
			// rejected. A new SNAC class is only parsed as its own type once a check for its pair
			// is added before this line.
			return new DataSnac (data, index, count);
            }
        }
}

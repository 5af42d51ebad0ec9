/*
 * Holds per-connection state negotiated with the server: family versions, rate classes, ICBM
 * parameters and the maximum location-info length. These are plain settable properties that stay
 * null or zero until assigned. It also owns one SsiManager and one SnacFactory.
 */
namespace Cynovo.NOscar
{
	public sealed class ConnectionData
	{
		/// <summary>
		/// Created with the instance and never replaceable, so every connection sharing this object
		/// uses the same list and factory.
		/// </summary>
		SsiManager ssiManager = new SsiManager();
		SnacFactory snacFactory = new SnacFactory();
		
		FamilyVersion[] versions;
		RateClassInfo[] rateInfoBlocks;
		RateClassCommand[] rateCommandsBlocks;
		IcbmParameterInfo icbmParameterInfo;
		int maxLocationInfoLength;
		
		public FamilyVersion[] ServerVersions {
			get {
				return versions;
			}
			set {
				versions = value;
			}
		}
		
		public RateClassInfo[] RateInfoBlocks {
			get {
				return rateInfoBlocks;
			}
			set {
				rateInfoBlocks = value;
			}
		}
		
		public RateClassCommand[] RateCommandsBlocks {
			get {
				return rateCommandsBlocks;
			}
			set {
				rateCommandsBlocks = value;
			}
		}
		
		public IcbmParameterInfo IcbmParameterInfo {
			get {
				return icbmParameterInfo;
			}
			set {
				icbmParameterInfo = value;
			}
		}
		
		public int MaxLocationInfoLength {
			get {
				return maxLocationInfoLength;
			}
			set {
				maxLocationInfoLength = value;
			}
		}
		
		public SsiManager SsiManager {
			get {
				return ssiManager;
			}
		}
		
		public SnacFactory SnacFactory {
			get {
				return snacFactory;
			}
		}
	}
}

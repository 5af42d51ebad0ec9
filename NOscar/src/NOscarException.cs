/*
 * Base exception for the library, derived from ApplicationException; InvalidFlapException builds
 * on it, and the protected constructor supports deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Cynovo.NOscar
{

[Serializable]
public class NOscarException : ApplicationException
{
	public NOscarException() {}
	public NOscarException(string message) : base(message) {}
	public NOscarException(string message, Exception innerException) : base(message, innerException) {}
	
	protected NOscarException(SerializationInfo info, StreamingContext context) : base(info, context) {}
}
}

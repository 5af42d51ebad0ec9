/*
 * Exception for FLAP data that cannot be handled, derived from NOscarException with the usual
 * constructor set.
 */
using System;
using System.Runtime.Serialization;
using Cynovo.NOscar;

namespace Cynovo.NOscar
{

[Serializable]
public class InvalidFlapException : NOscarException
{
	public InvalidFlapException() {}
	public InvalidFlapException(string message) : base(message) {}
	public InvalidFlapException(string message, Exception innerException) : base(message, innerException) {}
	
	/// <summary>
	/// Deserialization constructor that goes with the Serializable attribute.
	/// </summary>
	protected InvalidFlapException(SerializationInfo info, StreamingContext context) : base(info, context) {}
}
}

/*
 * Contract for values that report their encoded size and write themselves to a stream.
 */
using System.IO;

namespace Cynovo.NOscar
{
public interface IByteConvertible {
	int GetByteLength();
	void WriteBytes(Stream stream);
}
}

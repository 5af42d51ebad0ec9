/*
 * Frames FLAPs on a stream: a six-byte header (0x2A marker, channel byte, 16-bit sequence number,
 * 16-bit data length) followed by the data. FlapReader turns stream bytes back into Flap objects
 * and returns null at end of stream or after Dispose. FlapWriter builds the header, stamps its own
 * rising sequence number under a lock and flushes each frame. BeginWrite and EndWrite wrap Write
 * in a Task for the IAsyncResult pattern.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Cynovo.NOscar
{
	/// <summary>
	/// Represents a FLAP: the channel, the sequence number and the data.
	/// </summary>
	public sealed class Flap
	{
		FlapChannel channel;
		ushort sequenceNumber;
		byte[] data;
		
		public Flap(FlapChannel channel, byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			this.channel = channel;
			this.data = data;
		}
		
		/// <summary>
		/// FlapReader uses this constructor to keep the sequence number read from the wire; the
		/// public constructor leaves it 0, and FlapWriter never reads it because it stamps its own.
		/// </summary>
		internal Flap(FlapChannel channel, ushort sequenceNumber, byte[] data) : this(channel, data)
		{
			this.sequenceNumber = sequenceNumber;
		}
		
		public FlapChannel Channel {
			get { return channel; }
		}
		
		public ushort SequenceNumber {
			get { return sequenceNumber; }
		}
		
		public byte[] Data {
			get { return data; }
		}
	}
	
	public class FlapEventArgs : EventArgs
	{
		Flap flap;
		
		public Flap Flap {
			get { return flap; }
		}
		
		public FlapEventArgs(Flap flap)
		{
			this.flap = flap;
		}
	}
	
	/// <summary>
	/// Reads flaps from a stream.
	/// </summary>
	public sealed class FlapReader : IDisposable
	{
		Stream stream;
		/// <summary>
		/// Volatile so that a Read blocked on another thread sees the flag set by Dispose and turns
		/// the exception from the closed stream into null.
		/// </summary>
		volatile bool disposed;
		
		public FlapReader(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			this.stream = stream;
		}
		
		/// <summary>
		/// Reads the next flap. Returns null at the end of the stream, and once the reader is disposed.
		/// </summary>
		public Flap Read()
		{
			try {
				byte[] header = new byte[6];
				if (disposed || !ReadFully(header))
					return null;
				if (header[0] != 0x2A)
					throw new InvalidFlapException("A FLAP must start with 0x2A, but starts with 0x" + header[0].ToString("x2"));
				// Bytes 4 and 5 give the data length, so a header announcing 10 allocates 10
				// bytes; a length of 0 gives an empty array, which ReadFully accepts at once.
				byte[] data = new byte[NetworkBitConverter.ToUInt16(header, 4)];
				if (!ReadFully(data))
					return null;
				return new Flap((FlapChannel)header[1], NetworkBitConverter.ToUInt16(header, 2), data);
			} catch (IOException) {
				if (disposed) return null;
				throw;
			} catch (ObjectDisposedException) {
				if (disposed) return null;
				throw;
			}
		}
		
		bool ReadFully(byte[] buffer)
		{
			int done = 0;
			// Stream.Read may return fewer bytes than asked, so this loops until the buffer is
			// full; a return of 0 means end of stream and gives false.
			while (done < buffer.Length) {
				int read = stream.Read(buffer, done, buffer.Length - done);
				if (read <= 0)
					return false;
				done += read;
			}
			return true;
		}
		
		public void Dispose()
		{
			disposed = true;
			stream.Close();
		}
	}
	
	/// <summary>
	/// Writes flaps to a stream with its own sequence numbers. It may be used from several threads.
	/// </summary>
	public sealed class FlapWriter : IDisposable
	{
		Stream stream;
		/// <summary>
		/// Starts at a random value below 0x8000 and wraps from 65535 back to 0 as the unchecked
		/// ushort increment overflows.
		/// </summary>
		ushort sequenceNumber = (ushort)new Random().Next(0x8000);
		
		public FlapWriter(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			this.stream = stream;
		}
		
		public void Write(Flap flap)
		{
			Write(flap.Channel, flap.Data);
		}
		
		public void Write(FlapChannel channel, byte[] data)
		{
			byte[] buffer = new byte[6 + data.Length];
			buffer[0] = 0x2A;
			buffer[1] = (byte)channel;
			// The checked cast throws OverflowException for data longer than 65535 bytes, before
			// anything reaches the stream.
			NetworkBitConverter.PutBytes(buffer, 4, checked((ushort)data.Length));
			data.CopyTo(buffer, 6);
			// Taking the number and writing under one lock keeps frames from interleaving and
			// makes sequence numbers reach the stream in rising order.
			lock (this) {
				NetworkBitConverter.PutBytes(buffer, 2, sequenceNumber++);
				stream.Write(buffer, 0, buffer.Length);
				stream.Flush();
			}
		}
		
		public IAsyncResult BeginWrite(FlapChannel channel, byte[] data, AsyncCallback callback, object state)
		{
			Task task = Task.Factory.StartNew(s => Write(channel, data), state);
			if (callback != null)
				task.ContinueWith(t => callback(t));
			return task;
		}
		
		/// <summary>
		/// Blocks until the write task ends and rethrows any exception from Write directly, not
		/// wrapped in an AggregateException.
		/// </summary>
		public void EndWrite(IAsyncResult result)
		{
			((Task)result).GetAwaiter().GetResult();
		}
		
		public void Dispose()
		{
			stream.Close();
		}
	}
}

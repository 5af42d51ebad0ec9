/*
 * Checks the OSCAR wire classes by writing values out and reading them back. ThroughFlap
 * serializes a SNAC body, checks its length against GetByteLength, wraps it in a FLAP frame on the
 * SNAC channel, reads the frame back and lets SnacFactory rebuild a SNAC from the frame's data, so
 * each round trip crosses both framing layers. The other tests cover an offline message inside a
 * meta-info response, an unknown SNAC kept as raw bytes, FLAP sequence numbers and bad starts, and
 * TLV chains.
 */
using System;
using System.IO;
using Cynovo.NOscar;
using Xunit;

public class BytesTests
{
	static Snac ThroughFlap(Snac snac)
	{
		MemoryStream body = new MemoryStream();
		snac.WriteBytes(body);
		Assert.Equal(snac.GetByteLength(), body.Length);
		MemoryStream wire = new MemoryStream();
		new FlapWriter(wire).Write(FlapChannel.Snac, body.ToArray());
		// The stream is rewound before reading, since the reader starts from the current position.
		wire.Position = 0;
		Flap flap = new FlapReader(wire).Read();
		Assert.Equal(FlapChannel.Snac, flap.Channel);
		return new SnacFactory().CreateSnac(flap.Data, 0, flap.Data.Length);
	}

	[Fact]
	public void SnacsReadBackAsTheyWereWritten()
	{
		TlvChain chain = new TlvChain();
		// TLV 0x0002 carries the message block and 0x0003 is set as a flag, which reads back as an
		// empty value.
		chain.SetData(0x0002, new MessageBlock("Привет, чат").ToByteArray());
		chain.SetFlag(0x0003);
		OutgoingIcbmSnac icbm = new OutgoingIcbmSnac(1, "123456", chain);
		OutgoingIcbmSnac read = Assert.IsType<OutgoingIcbmSnac>(ThroughFlap(icbm));
		Assert.Equal(icbm.RequestID, read.RequestID);
		Assert.Equal("123456", read.Screenname);
		Assert.Equal("Привет, чат", new MessageBlock(read.DataChain[0x0002]).GetText());
		Assert.Equal(new byte[0], read.DataChain[0x0003]);

		AuthenticationResponseSnac auth = Assert.IsType<AuthenticationResponseSnac>(ThroughFlap(
			new AuthenticationResponseSnac("1", "host:5190", new byte[] { 9, 8 }, "", 3, AuthenticationResponseErrorCode.Success, "")));
		Assert.Equal("host:5190", auth.Server);
		Assert.Equal(new byte[] { 9, 8 }, auth.Cookie);

		IcqMetaInfoResponseSnac meta = Assert.IsType<IcqMetaInfoResponseSnac>(ThroughFlap(new IcqMetaInfoResponseSnac(77, IcqMetaResponseSubType.UserBasicInfoReply, new byte[] { 10, 1, 2 })));
		Assert.Equal(IcqMetaResponseSubType.UserBasicInfoReply, meta.InfoSubType);
		Assert.Equal(new byte[] { 10, 1, 2 }, meta.InfoData);
	}

	[Fact]
	public void OfflineMessageKeepsItsFieldsAndTheMoreFollowingFlag()
	{
		// The offline message is written into a meta-info response whose MoreFollowing flag is
		// set; the flag must survive the FLAP round trip, while a fresh ImAckSnac reports it
		// unset.
		IcqOfflineMessage message = new IcqOfflineMessage(4242, 2026, 12, 10, 15, 30, 1, 0, "text");
		MemoryStream data = new MemoryStream();
		message.WriteBytes(data);
		Assert.Equal(message.GetByteLength(), data.Length);
		IcqMetaInfoResponseSnac snac = new IcqMetaInfoResponseSnac(77, IcqMetaInfoType.OfflineMessageResponse, data.ToArray());
		snac.MoreFollowing = true;
		IcqMetaInfoResponseSnac read = Assert.IsType<IcqMetaInfoResponseSnac>(ThroughFlap(snac));
		Assert.True(read.MoreFollowing);
		Assert.Equal(77, read.OwnerUin);
		Assert.Equal(IcqMetaInfoType.OfflineMessageResponse, read.InfoType);
		IcqOfflineMessage back = new IcqOfflineMessage(read.InfoData);
		Assert.Equal("text", back.Message);
		Assert.Equal(4242u, back.SenderUin);
		Assert.Equal(30, back.Minute);
		Assert.False(((Snac)new ImAckSnac()).MoreFollowing);
	}

	[Fact]
	public void UnknownSnacKeepsItsBytes()
	{
		// The ten header bytes are family 0x55, subtype 0x66, zero flags and request ID 7,
		// followed by three data bytes; SnacFactory does not know this family, so it keeps them as
		// a DataSnac that writes the same thirteen bytes back.
		byte[] bytes = { 0, 0x55, 0, 0x66, 0, 0, 0, 0, 0, 7, 1, 2, 3 };
		DataSnac snac = Assert.IsType<DataSnac>(new SnacFactory().CreateSnac(bytes, 0, bytes.Length));
		MemoryStream written = new MemoryStream();
		snac.WriteBytes(written);
		Assert.Equal(bytes, written.ToArray());
		Assert.Equal(7u, snac.RequestID);
	}

	[Fact]
	public void FlapReaderEndsAtTheEndAndRefusesABadStart()
	{
		MemoryStream wire = new MemoryStream();
		FlapWriter writer = new FlapWriter(wire);
		writer.Write(FlapChannel.KeepAlive, new byte[0]);
		// The second frame goes through the BeginWrite/EndWrite pair and still takes the next
		// sequence number.
		writer.EndWrite(writer.BeginWrite(FlapChannel.Login, new byte[] { 0, 0, 0, 1 }, null, null));
		wire.Position = 0;
		FlapReader reader = new FlapReader(wire);
		Flap first = reader.Read();
		Flap second = reader.Read();
		Assert.Equal(FlapChannel.Login, second.Channel);
		Assert.Equal((ushort)(first.SequenceNumber + 1), second.SequenceNumber);
		// Read returns null once the stream is exhausted.
		Assert.Null(reader.Read());
		// A frame must begin with the FLAP start byte 0x2A, so 0x2B is refused with
		// InvalidFlapException.
		Assert.Throws<InvalidFlapException>(() => new FlapReader(new MemoryStream(new byte[] { 0x2B, 2, 0, 0, 0, 0 })).Read());
	}

	[Fact]
	public void TlvChainReadsWhatItWrites()
	{
		TlvChain chain = new TlvChain();
		chain.SetString(1, "name");
		chain.SetShort(2, 0xBEEF);
		chain.SetInt(3, 0xDEADBEEF);
		TlvChain read = new TlvChain(chain.ToByteArray());
		Assert.Equal("name", read.GetString(1));
		Assert.Equal(0xBEEF, read.GetShort(2));
		Assert.Equal(0xDEADBEEFu, read.GetInt(3));
		// A type never set reads back as null.
		Assert.Null(read.GetString(4));
	}
}

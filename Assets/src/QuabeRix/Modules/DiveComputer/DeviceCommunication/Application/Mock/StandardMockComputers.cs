/*
 * Builds scripted mock dive computers for tests: each public builder returns a MockDiveComputer
 * whose DataLinkScript is a list of MockDataLinkLine entries, each pairing an expected client
 * request with a canned reply. Three base builders assemble the common read and write exchanges
 * and pick a connection type. The short named builders call one of them with a description and,
 * for two of the bases, two firmware id bytes; some then change the connection type or append
 * further lines. Requests are UDS messages inside DiveCAN link messages sent from the client
 * address to the device address; replies go the other way and are SLIP-encoded. Test log and
 * manifest bytes are loaded from files, relative to the working directory, when the class is
 * initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Mock;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Helpers.SLIP;
using DiveCANNetwork.UDS;
using DiveCANNetwork;
using DiveCANNetwork.DiveCAN;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.Mock
{
	public static class StandardMockComputers
	{
		/// <summary>
		/// Sender of every scripted request and receiver of every scripted reply.
		/// </summary>
		private const int CLIENT_CAN_ID = 255;
		/// <summary>
		/// Device address that all builders pass as the target of requests and the source of
		/// replies.
		/// </summary>
		private const int DC_CAN_ID = 128;

		/// <summary>
		/// Base builder over USB: reads the serial, the firmware id, a four-character string and a
		/// single byte, then performs a series of writes. The caller supplies the firmware id bytes
		/// that tell variants apart.
		/// </summary>
		public static MockDiveComputer PetrelBaseDiveComputer(string connectionId, uint serialNumber, string description, byte[] fwIdBytes)
		{
			var easyOrigin = new List<MockDataLinkLine>();
			// The serial becomes uppercase hex with no padding, sent as ASCII; for example, 0x1A2B
			// gives "1A2B", the bytes 0x31 0x41 0x32 0x42.
			easyOrigin.Add(SimpleRdbiResponse(DC_CAN_ID, 0x8010, Encoding.ASCII.GetBytes(serialNumber.ToString("X"))));
			easyOrigin.Add(SimpleRdbiResponse(DC_CAN_ID, 0x8050, fwIdBytes));
			easyOrigin.Add(SimpleRdbiResponse(DC_CAN_ID, 0x8011, Encoding.ASCII.GetBytes("AAAA")));
			easyOrigin.Add(SimpleRdbiResponse(DC_CAN_ID, 0x8012, new byte[] { (byte) 0x01 }));
			easyOrigin.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9020, new byte[] { (byte)0x01 }));
			easyOrigin.AddRange(GenerateUDSDownloadTraffic(DC_CAN_ID, predatorlog));
			easyOrigin.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9010, new byte[] { (byte)0x01 }));
			easyOrigin.AddRange(GenerateUDSDownloadTraffic(DC_CAN_ID, manifest));
			easyOrigin.AddRange(GenerateUDSDownloadTraffic(DC_CAN_ID, selectivelog));
			easyOrigin.AddRange(GenerateUDSDownloadTraffic(DC_CAN_ID, diagnosticlog));
			easyOrigin.AddRange(GenerateUDSDownloadTraffic(DC_CAN_ID, pnflog));
			easyOrigin.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9030, new byte[] { (byte)0x01 }));
			easyOrigin.AddRange(GenerateUDSUploadTraffic(DC_CAN_ID));

			return new MockDiveComputer()
			{
				ConnectionType = MockDiveComputer.CONNECTION_TYPE_MOCK_USB,
				ConnectionProtocol = MockDiveComputer.PROTOCOL_EASY_ORIGIN_V1,
				ConnectionId = connectionId,
				Description = description,
				DataLinkScript = easyOrigin
			};
		}

		/// <summary>
		/// Same exchanges as the USB base builder, but over BLE; the single-byte read returns the
		/// language argument, and one extra write is appended at the end.
		/// </summary>
		public static MockDiveComputer PerdixBaseDiveComputer(string connectionId, uint serialNumber, string description, byte[] fwIdBytes, byte language = (byte)0x01)
		{
			var easyOrigin = new List<MockDataLinkLine>();
			easyOrigin.Add(SimpleRdbiResponse(DC_CAN_ID, 0x8010, Encoding.ASCII.GetBytes(serialNumber.ToString("X"))));
			easyOrigin.Add(SimpleRdbiResponse(DC_CAN_ID, 0x8050, fwIdBytes));
			easyOrigin.Add(SimpleRdbiResponse(DC_CAN_ID, 0x8011, Encoding.ASCII.GetBytes("AAAA")));
			easyOrigin.Add(SimpleRdbiResponse(DC_CAN_ID, 0x8012, new byte[] { language }));
			easyOrigin.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9020, new byte[] { (byte)0x01 }));
			easyOrigin.AddRange(GenerateUDSDownloadTraffic(DC_CAN_ID, predatorlog));
			easyOrigin.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9010, new byte[] { (byte)0x01 }));
			easyOrigin.AddRange(GenerateUDSDownloadTraffic(DC_CAN_ID, manifest));
			easyOrigin.AddRange(GenerateUDSDownloadTraffic(DC_CAN_ID, selectivelog));
			easyOrigin.AddRange(GenerateUDSDownloadTraffic(DC_CAN_ID, diagnosticlog));
			easyOrigin.AddRange(GenerateUDSDownloadTraffic(DC_CAN_ID, pnflog));
			easyOrigin.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9030, new byte[] { (byte)0x01 }));
			easyOrigin.AddRange(GenerateUDSUploadTraffic(DC_CAN_ID));
			easyOrigin.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9012, new byte[] { (byte)0x01 }));

			return new MockDiveComputer()
			{
				ConnectionType = MockDiveComputer.CONNECTION_TYPE_MOCK_BLE,
				ConnectionProtocol = MockDiveComputer.PROTOCOL_EASY_ORIGIN_V1,
				ConnectionId = connectionId,
				Description = description,
				DataLinkScript = easyOrigin
			};
		}

		/// <summary>
		/// Smallest base builder: only the serial and four-character reads and two writes, with no
		/// firmware id read, so the named builders using it pass only a description.
		/// </summary>
		public static MockDiveComputer PredatorBaseDiveComputer(string connectionId, uint serialNumber, string description)
		{
			var easyOrigin = new List<MockDataLinkLine>();
			easyOrigin.Add(SimpleRdbiResponse(DC_CAN_ID, 0x8010, Encoding.ASCII.GetBytes(serialNumber.ToString("X"))));
			easyOrigin.Add(SimpleRdbiResponse(DC_CAN_ID, 0x8011, Encoding.ASCII.GetBytes("AAAA")));
			easyOrigin.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9020, new byte[] { (byte)0x01 }));
			easyOrigin.AddRange(GenerateUDSDownloadTraffic(DC_CAN_ID, predatorlog));
			easyOrigin.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9010, new byte[] { (byte)0x01 }));
			easyOrigin.AddRange(GenerateUDSUploadTraffic(DC_CAN_ID));

			return new MockDiveComputer()
			{
				ConnectionType = MockDiveComputer.CONNECTION_TYPE_MOCK_USB,
				ConnectionProtocol = MockDiveComputer.PROTOCOL_EASY_ORIGIN_V1,
				ConnectionId = connectionId,
				Description = description,
				DataLinkScript = easyOrigin
			};
		}

		public static MockDiveComputer Predator(string connectionId, uint serialNumber)
		{
			// This builder and the next differ only in the description string.
			return PredatorBaseDiveComputer(connectionId, serialNumber, "Predator");
		}

		public static MockDiveComputer Pursuit(string connectionId, uint serialNumber)
		{
			return PredatorBaseDiveComputer(connectionId, serialNumber, "Pursuit");
		}

		public static MockDiveComputer Petrel(string connectionId, uint serialNumber)
		{
			// Differs from the next builder only in its description and its two firmware id bytes.
			return PetrelBaseDiveComputer(connectionId, serialNumber, "Petrel", new byte[] { 0x09, 0x09 });
		}

		public static MockDiveComputer Nerd(string connectionId, uint serialNumber)
		{
			return PetrelBaseDiveComputer(connectionId, serialNumber, "Nerd", new byte[] { 0x0A, 0x0A });
		}

		public static MockDiveComputer Petrel2(string connectionId, uint serialNumber)
		{
			// Starts from the USB base builder, then switches to BLE and appends one more write
			// exchange after all the base lines.
			var petrel2 = PetrelBaseDiveComputer(connectionId, serialNumber, "Petrel 2", new byte[] { 0x08, 0xA0 });
			petrel2.ConnectionType = MockDiveComputer.CONNECTION_TYPE_MOCK_BLE;
			petrel2.DataLinkScript.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9100, new byte[] { (byte)0x01 }));
			return petrel2;
		}

		/// <summary>
		/// The default language here is 0x00, unlike the base builder's 0x01, so callers that omit
		/// it get a different reply byte.
		/// </summary>
		public static MockDiveComputer PerdixClassic(string connectionId, uint serialNumber, byte language = (byte)0x00)
		{
			return PerdixBaseDiveComputer(connectionId, serialNumber, "Perdix", new byte[] { 0x0C, 0x0D }, language);
		}

		public static MockDiveComputer PerdixAi(string connectionId, uint serialNumber)
		{
			// After the base BLE script is built, the connection type is replaced with SPP, and a
			// write then a read of the same identifier are appended; the read replies with a
			// single zero byte.
			var perdixAi = PerdixBaseDiveComputer(connectionId, serialNumber, "Perdix AI", new byte[] { 0x0D, 0x0D });
			perdixAi.ConnectionType = MockDiveComputer.CONNECTION_TYPE_MOCK_SPP;

			perdixAi.DataLinkScript.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9076, new byte[] { (byte)0x01 }));
			perdixAi.DataLinkScript.Add(SimpleRdbiResponse(DC_CAN_ID, 0x9076, new byte[] { 0 }));
			return perdixAi;
		}

		public static MockDiveComputer Nerd2(string connectionId, uint serialNumber)
		{
			// Same additions as the builder above, differing only in description and firmware id
			// bytes.
			var nerd2 = PerdixBaseDiveComputer(connectionId, serialNumber, "Nerd 2", new byte[] { 0x0E, 0x0D });
			nerd2.ConnectionType = MockDiveComputer.CONNECTION_TYPE_MOCK_SPP;

			nerd2.DataLinkScript.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9076, new byte[] { (byte)0x01 }));
			nerd2.DataLinkScript.Add(SimpleRdbiResponse(DC_CAN_ID, 0x9076, new byte[] { 0 }));
			return nerd2;
		}

		public static MockDiveComputer UnknownDevice(string connectionId, uint serialNumber)
		{
			// Uses firmware id bytes that no other builder here shares, and keeps the base BLE
			// connection type.
			return PerdixBaseDiveComputer(connectionId, serialNumber, "Unknown Device", new byte[] { 0x99, 0x99 });
		}

		public static MockDiveComputer Peregrine(string connectionId, uint serialNumber)
		{
			// Only the connection type changes; no extra lines are appended.
			var peregrine = PerdixBaseDiveComputer(connectionId, serialNumber, "Peregrine", new byte[] { 0x15, 0x12 });
			peregrine.ConnectionType = MockDiveComputer.CONNECTION_TYPE_MOCK_SPP;
			return peregrine;
		}

		public static MockDiveComputer Teric(string connectionId, uint serialNumber)
		{
			// Same SPP change and write-then-read additions as the two SPP builders above.
			var teric = PerdixBaseDiveComputer(connectionId, serialNumber, "Teric", new byte[] { 0x1F, 0x0A });
			teric.ConnectionType = MockDiveComputer.CONNECTION_TYPE_MOCK_SPP;
			teric.DataLinkScript.Add(SimpleWDBIResponse(DC_CAN_ID, 0x9076, new byte[] { (byte)0x01 }));
			teric.DataLinkScript.Add(SimpleRdbiResponse(DC_CAN_ID, 0x9076, new byte[] { 0 }));
			return teric;
		}

		/// <summary>
		/// These static initializers read each file once. A missing file throws during type
		/// initialization, so builder calls then fail with TypeInitializationException.
		/// </summary>
		private static byte[] manifest = File.ReadAllBytes(Path.Combine("TestData", "SyncV4", "Teric", "Teric[D08F69C1]#63.swman"));
		private static byte[] pnflog = File.ReadAllBytes(Path.Combine("TestData", "SyncV4", "Teric", "Teric[D08F69C1]#63 2019-8-4 15-23-58.swlogzp"));
		private static byte[] selectivelog = File.ReadAllBytes(Path.Combine("TestData", "QCData", "qc@maker.example", "perdix[3808f921]#1000 2018-1-11 16-50-6 selective.swlogzp"));
		private static byte[] predatorlog = File.ReadAllBytes(Path.Combine("TestData", "QCData", "Predator[254175C5]2016-8-15 16-11-54.swlogz"));
		private static byte[] diagnosticlog = File.ReadAllBytes(Path.Combine("TestData", "QCData", "qc@maker.example", "Petrel[32089584]#30 2015-7-25 9-56-31.swlogzp.diag"));

		private static byte[] encodeAOBTMessage(byte sourceAddress, byte targetAddress, byte[] dataGram)
		{

			var rawMessage = new List<byte>() { sourceAddress, targetAddress, (byte)dataGram.Length };
			rawMessage.AddRange(dataGram);
			return rawMessage.ToArray();

		}
		private static IEnumerable<MockDataLinkLine> GenerateUDSUploadTraffic(int dcCanId)
		{
			return new List<MockDataLinkLine>();
		}

		/// <summary>
		/// Pairs a write request carrying the payload with a write response that names the same
		/// identifier; the payload appears only in the request to match, not in the reply.
		/// </summary>
		private static MockDataLinkLine SimpleWDBIResponse(int targetAddress, int wdbiNumber, byte[] payload)
		{

			var match = WDBIMessage(targetAddress, wdbiNumber, payload);
			var reply = WDBIReply(targetAddress, wdbiNumber);
			// The ignore offsets and reflected reply bytes get empty arrays rather than null.
			return new MockDataLinkLine()
			{
				MatchMessage = match,
				MatchIgnoreOffsets = new uint[0],
				ReplyBytes = reply,
				ReflectedReplyBytes = new Tuple<uint, uint>[0]
			};


		}
		private static IEnumerable<MockDataLinkLine> GenerateUDSDownloadTraffic(int targetId, byte[] downloadBytes)
		{
			return new List<MockDataLinkLine>();

		}


		/// <summary>
		/// Pairs a read request, which carries only the identifier, with a reply carrying the given
		/// bytes.
		/// </summary>
		private static MockDataLinkLine SimpleRdbiResponse(int targetAddress, int rdbiNumber, byte[] responseBytes)
		{
			var match = RDBIMessage(targetAddress, rdbiNumber);
			var reply = RDBIReply(targetAddress, rdbiNumber, responseBytes);
			return new MockDataLinkLine()
			{
				MatchMessage = match,
				MatchIgnoreOffsets = new uint[0],
				ReplyBytes = reply,
				ReflectedReplyBytes = new Tuple<uint, uint>[0]
			};
		}

		private static byte[] RDBIReply(int sourceAddress, int rdbiNumber, byte[] data)
		{
			var reply = new ReadDataByIdentifierResponse(rdbiNumber, data);
			// Source is the device address and destination the client, reversing the request
			// direction; the whole link datagram is then SLIP-encoded, whereas the request side is
			// not.
			var diveCANMessage = new DiveCANLinkMessage(sourceAddress, CLIENT_CAN_ID, 0, reply.DataGram);
			return SLIPUtil.Encode(diveCANMessage.DataGram);
		}

		private static byte[] RDBIMessage(int targetAddress, int rdbiNumber)
		{
			// The request goes from the client to the target and is returned unencoded after its
			// length bytes are rewritten.
			var rdbi = new ReadDataByIdentifierMessage(rdbiNumber);
			var diveCANMessage = new DiveCANLinkMessage(CLIENT_CAN_ID, targetAddress, 0, rdbi.DataGram);
			return datagramHack(diveCANMessage);

		}

		private static byte[] WDBIMessage(int targetAddress, int wdbiNumber, byte[] data)
		{
			var wdbi = new WriteDataByIdentifierMessage(wdbiNumber, data);
			var diveCANMessage = new DiveCANLinkMessage(CLIENT_CAN_ID, targetAddress, 0, wdbi.DataGram);
			return datagramHack(diveCANMessage);

		}

		private static byte[] WDBIReply(int targetAddress, int wdbiNumber)
		{
			// The reply carries only the identifier, with no data.
			var wdbiReply = new WriteDataByIdentifierResponse(wdbiNumber);
			var diveCANMessage = new DiveCANLinkMessage(targetAddress, CLIENT_CAN_ID, 0, wdbiReply.DataGram);
			return SLIPUtil.Encode(diveCANMessage.DataGram);

		}

		/// <summary>
		/// Returns a copy of the link datagram with bytes 2 and 3 overwritten by Data.Length + 1,
		/// low byte first; the message's own datagram is left unchanged.
		/// </summary>
		private static byte[] datagramHack(DiveCANLinkMessage message)
		{
			var dataGramMessage = new byte[message.DataGram.Length];
			message.DataGram.CopyTo(dataGramMessage, 0);
			// Example: Data of 300 bytes gives len 301, so the high byte is 1 and the low byte 45;
			// Data of 3 bytes gives 4 and 0. The datagram must be at least four bytes long, or the
			// writes throw.
			var len = message.Data.Length + 1;
			var newLenHigh = len / 256;
			dataGramMessage[3] = (byte)newLenHigh;
			var newLenLow = len - (newLenHigh * 256);
			dataGramMessage[2] = (byte)newLenLow;
			return dataGramMessage;
		}
	}
}

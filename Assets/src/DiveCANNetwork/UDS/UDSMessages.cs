/*
 * Builds and reads the byte frames of UDS diagnostic services carried over DiveCAN. Each request
 * class fills DataGram in its constructor with the service number first and big-endian fields
 * after it, using the UDSBytes helpers. Each response class is either built from fields the same
 * way or recovered from received bytes by its static Parse. Parse first calls UDSBytes.Is to check
 * the leading byte and a minimum length, so a caller can offer one received frame to several Parse
 * methods, NegativeResponse included, and keep the result that is not null. Each positive reply
 * number here is its request number plus 0x40, as 0x22 and 0x62 show.
 */
using System;
using System.Linq;

namespace DiveCANNetwork.UDS
{
    /// <summary>
    /// UDS services over DiveCAN. Requests build their DataGram (service number first); replies parse
    /// one, returning null when it is too short or names another service.
    /// </summary>
    public static class UDSBytes
    {
        /// <summary>
        /// Splits an identifier into two bytes, high byte first, and keeps only the low 16 bits.
        /// For example, 0x8011 gives {0x80, 0x11}, while 0x12345 gives {0x23, 0x45} because the
        /// byte casts drop everything above bit 15.
        /// </summary>
        public static byte[] Identifier(int identifier)
        {
            return new[] { (byte)(identifier >> 8), (byte)identifier };
        }

        /// <summary>
        /// Reverses Identifier by reading two bytes from offset, high byte first, so {0x62, 0x80,
        /// 0x11} read at offset 1 yields 0x8011. The caller must make sure offset + 1 is inside the
        /// array; the Parse methods here call it only after UDSBytes.Is has confirmed at least
        /// three bytes.
        /// </summary>
        public static int ReadIdentifier(byte[] bytes, int offset)
        {
            return (bytes[offset] << 8) | bytes[offset + 1];
        }

        /// <summary>
        /// Writes the value most significant byte first, so 0x08001000 becomes {0x08, 0x00, 0x10,
        /// 0x00}. The result is always four bytes, including for zero.
        /// </summary>
        public static byte[] UInt32(uint value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        /// <summary>
        /// The length test runs before data[0] is read, so a null or empty array returns false
        /// instead of throwing. Because of this, each Parse can rely on at least minLength bytes
        /// being present once the call returns true.
        /// </summary>
        public static bool Is(byte[] data, int serviceNumber, int minLength)
        {
            return data != null && data.Length >= minLength && data[0] == serviceNumber;
        }
    }

    /// <summary>
    /// The request is always three bytes long: 0x22 followed by the two identifier bytes.
    /// </summary>
    public class ReadDataByIdentifierMessage
    {
        public const int SERVICE_NUMBER = 0x22;
        public byte[] DataGram { get; }

        public ReadDataByIdentifierMessage(int identifier)
        {
            // Identifiers above 0xFFFF lose their upper bits here through UDSBytes.Identifier, so
            // only 16-bit values reach the device unchanged.
            DataGram = new byte[] { SERVICE_NUMBER }.Concat(UDSBytes.Identifier(identifier)).ToArray();
        }
    }

    public class ReadDataByIdentifierResponse
    {
        /// <summary>
        /// The reply number 0x62 is 0x22 + 0x40, which is how Parse tells this reply apart from the
        /// request it answers.
        /// </summary>
        public const int SERVICE_NUMBER = 0x62;
        public int DataIdentifier { get; }
        public byte[] DataRecords { get; }
        public byte[] DataGram { get; }

        public ReadDataByIdentifierResponse(int identifier, byte[] dataRecords)
        {
            DataIdentifier = identifier;
            // Null records become an empty array, so the Concat below never receives null and
            // callers can read DataRecords without a null check.
            DataRecords = dataRecords ?? new byte[0];
            DataGram = new byte[] { SERVICE_NUMBER }.Concat(UDSBytes.Identifier(identifier)).Concat(DataRecords).ToArray();
        }

        public static ReadDataByIdentifierResponse Parse(byte[] data)
        {
            // Three bytes is the smallest valid reply: the service byte and two identifier bytes,
            // with the record allowed to be empty.
            if (!UDSBytes.Is(data, SERVICE_NUMBER, 3)) return null;
            // Everything after the identifier is copied into DataRecords. For example, {0x62,
            // 0x01, 0x02, 0xAA} gives identifier 0x0102 and records {0xAA}.
            return new ReadDataByIdentifierResponse(UDSBytes.ReadIdentifier(data, 1), data.Skip(3).ToArray());
        }
    }

    public class WriteDataByIdentifierMessage
    {
        /// <summary>
        /// The layout matches the read request, with the data to store appended after the
        /// identifier.
        /// </summary>
        public const int SERVICE_NUMBER = 0x2E;
        public byte[] DataGram { get; }

        public WriteDataByIdentifierMessage(int identifier, byte[] data)
        {
            // A null data array is sent as an empty payload, so the DataGram is never shorter than
            // three bytes.
            DataGram = new byte[] { SERVICE_NUMBER }.Concat(UDSBytes.Identifier(identifier)).Concat(data ?? new byte[0]).ToArray();
        }
    }

    public class WriteDataByIdentifierResponse
    {
        /// <summary>
        /// The write reply only echoes the identifier and carries no data.
        /// </summary>
        public const int SERVICE_NUMBER = 0x6E;
        public int DataIdentifier { get; }
        public byte[] DataGram { get; }

        public WriteDataByIdentifierResponse(int identifier)
        {
            DataIdentifier = identifier;
            DataGram = new byte[] { SERVICE_NUMBER }.Concat(UDSBytes.Identifier(identifier)).ToArray();
        }

        public static WriteDataByIdentifierResponse Parse(byte[] data)
        {
            // Any bytes past the third are ignored. Only the echoed identifier is kept.
            if (!UDSBytes.Is(data, SERVICE_NUMBER, 3)) return null;
            return new WriteDataByIdentifierResponse(UDSBytes.ReadIdentifier(data, 1));
        }
    }

    /// <summary>
    /// Request download (0x34) and upload (0x35) share one layout: format, address-and-length format
    /// (four bytes each), address, size.
    /// </summary>
    public abstract class RequestTransferMessage
    {
        /// <summary>
        /// Always eleven bytes long: service, format, the 0x44 byte, four address bytes and four
        /// size bytes.
        /// </summary>
        public byte[] DataGram { get; }

        protected RequestTransferMessage(int serviceNumber, int dataFormat, uint memAddress, uint memSize)
        {
            // The dataFormat value is cast to one byte, so values above 255 keep only their low 8
            // bits. For example, a download with format 0, address 0x08001000 and size 0x200
            // becomes {0x34, 0x00, 0x44, 0x08, 0x00, 0x10, 0x00, 0x00, 0x00, 0x02, 0x00}.
            DataGram = new byte[] { (byte)serviceNumber, (byte)dataFormat, 0x44 }
                .Concat(UDSBytes.UInt32(memAddress)).Concat(UDSBytes.UInt32(memSize)).ToArray();
        }
    }

    /// <summary>
    /// Differs from RequestUploadMessage only in the service number passed to the shared
    /// constructor.
    /// </summary>
    public class RequestDownloadMessage : RequestTransferMessage
    {
        public const int SERVICE_NUMBER = 0x34;
        public RequestDownloadMessage(int dataFormat, uint memAddress, uint memSize) : base(SERVICE_NUMBER, dataFormat, memAddress, memSize) { }
    }

    /// <summary>
    /// Shares its byte layout with RequestDownloadMessage. Only the leading 0x35 differs.
    /// </summary>
    public class RequestUploadMessage : RequestTransferMessage
    {
        public const int SERVICE_NUMBER = 0x35;
        public RequestUploadMessage(int dataFormat, uint memAddress, uint memSize) : base(SERVICE_NUMBER, dataFormat, memAddress, memSize) { }
    }

    /// <summary>
    /// The reply to a request download or upload: a length-format byte, then the largest block the
    /// device takes or gives (service byte and counter included).
    /// </summary>
    public abstract class RequestTransferResponse
    {
        /// <summary>
        /// The setter is protected, so only the subclass constructors assign it, either from a
        /// parsed reply or from a value given directly.
        /// </summary>
        public uint MaxBlockLength { get; protected set; }

        /// <summary>
        /// The high nibble of data[1] gives the number of length bytes that follow, and those bytes
        /// are folded together high byte first. For example, {0x74, 0x20, 0x01, 0x02} has a nibble
        /// of 2 and yields 0x0102 = 258.
        /// </summary>
        protected static uint ParseMaxBlockLength(byte[] data)
        {
            var lengthBytes = data[1] >> 4;
            uint value = 0;
            // The loop also stops at the end of the array, so a reply shorter than its nibble
            // claims gives a value built from the bytes that are present. With {0x74, 0x20, 0x05}
            // the result is 5. A nibble above 4 shifts earlier bytes out of the 32-bit value.
            for (int i = 0; i < lengthBytes && 2 + i < data.Length; i++)
            {
                value = (value << 8) | data[2 + i];
            }
            return value;
        }

        protected static byte[] Build(int serviceNumber, uint maxBlockLength)
        {
            // Writes the length-format byte as 0x20, meaning two length bytes, followed by the low
            // 16 bits of maxBlockLength. A value of 0x100 gives {service, 0x20, 0x01, 0x00}, which
            // ParseMaxBlockLength reads back as 0x100. Values above 0xFFFF do not survive that
            // round trip.
            return new byte[] { (byte)serviceNumber, 0x20, (byte)(maxBlockLength >> 8), (byte)maxBlockLength };
        }
    }

    public class RequestDownloadResponse : RequestTransferResponse
    {
        /// <summary>
        /// The reply number 0x74 answers request 0x34.
        /// </summary>
        public const int SERVICE_NUMBER = 0x74;
        public byte[] DataGram { get; }

        public RequestDownloadResponse(uint maxBlockLength)
        {
            MaxBlockLength = maxBlockLength;
            DataGram = Build(SERVICE_NUMBER, maxBlockLength);
        }

        public static RequestDownloadResponse Parse(byte[] data)
        {
            // Three bytes is the service, the length-format byte and at least one length byte.
            // Shorter replies return null.
            if (!UDSBytes.Is(data, SERVICE_NUMBER, 3)) return null;
            return new RequestDownloadResponse(ParseMaxBlockLength(data));
        }
    }

    public class RequestUploadResponse : RequestTransferResponse
    {
        /// <summary>
        /// The reply number 0x75 answers request 0x35, and the reply uses the same layout as the
        /// download reply.
        /// </summary>
        public const int SERVICE_NUMBER = 0x75;
        public byte[] DataGram { get; }

        public RequestUploadResponse(uint maxBlockLength)
        {
            MaxBlockLength = maxBlockLength;
            DataGram = Build(SERVICE_NUMBER, maxBlockLength);
        }

        public static RequestUploadResponse Parse(byte[] data)
        {
            // The minimum-length rule and the parsing match RequestDownloadResponse. Only the
            // expected leading byte differs.
            if (!UDSBytes.Is(data, SERVICE_NUMBER, 3)) return null;
            return new RequestUploadResponse(ParseMaxBlockLength(data));
        }
    }

    public class TransferDataMessage
    {
        /// <summary>
        /// Each block goes out as 0x36, a one-byte sequence counter, then the payload.
        /// </summary>
        public const int SERVICE_NUMBER = 0x36;
        public byte[] DataGram { get; }

        public TransferDataMessage(int blockSequenceCounter, byte[] data)
        {
            // The counter is cast to a byte, so 256 is sent as 0 and 257 as 1. For example,
            // counter 1 with payload {0xAA, 0xBB} gives {0x36, 0x01, 0xAA, 0xBB}.
            DataGram = new byte[] { SERVICE_NUMBER, (byte)blockSequenceCounter }.Concat(data ?? new byte[0]).ToArray();
        }
    }

    public class TransferDataResponse
    {
        public const int SERVICE_NUMBER = 0x76;
        /// <summary>
        /// The counter is read from a single byte, so it ranges from 0 to 255.
        /// </summary>
        public int BlockCounter { get; }
        public byte[] Data { get; }
        public byte[] DataGram { get; }

        public TransferDataResponse(int blockSequenceCounter, byte[] data)
        {
            BlockCounter = blockSequenceCounter;
            // A null payload becomes an empty array, so DataGram is never shorter than two bytes.
            Data = data ?? new byte[0];
            DataGram = new byte[] { SERVICE_NUMBER, (byte)blockSequenceCounter }.Concat(Data).ToArray();
        }

        public static TransferDataResponse Parse(byte[] data)
        {
            // Two bytes are enough here: the service byte and the counter. The data may be empty,
            // for example in an acknowledgement with nothing attached.
            if (!UDSBytes.Is(data, SERVICE_NUMBER, 2)) return null;
            // The counter comes from data[1], and everything after it is copied into Data.
            return new TransferDataResponse(data[1], data.Skip(2).ToArray());
        }
    }

    public class RequestTransferExitMessage
    {
        /// <summary>
        /// The exit request is the service byte followed by any parameters. With null parameters it
        /// is the single byte 0x37.
        /// </summary>
        public const int SERVICE_NUMBER = 0x37;
        public byte[] DataGram { get; }

        public RequestTransferExitMessage(byte[] transferRequestParameters)
        {
            DataGram = new byte[] { SERVICE_NUMBER }.Concat(transferRequestParameters ?? new byte[0]).ToArray();
        }
    }

    public class RequestTransferExitResponse
    {
        /// <summary>
        /// The reply number 0x77 answers request 0x37.
        /// </summary>
        public const int SERVICE_NUMBER = 0x77;
        public byte[] ParamRecords { get; }
        public byte[] DataGram { get; }

        public RequestTransferExitResponse(byte[] transferResponseParameters)
        {
            ParamRecords = transferResponseParameters ?? new byte[0];
            DataGram = new byte[] { SERVICE_NUMBER }.Concat(ParamRecords).ToArray();
        }

        public static RequestTransferExitResponse Parse(byte[] data)
        {
            // A single byte is accepted, because the response parameters may be empty.
            if (!UDSBytes.Is(data, SERVICE_NUMBER, 1)) return null;
            return new RequestTransferExitResponse(data.Skip(1).ToArray());
        }
    }

    /// <summary>
    /// The device's refusal: 0x7F, the refused service, the reason code.
    /// </summary>
    public class NegativeResponse
    {
        /// <summary>
        /// This first byte sets a refusal apart from the positive replies above, so
        /// NegativeResponse.Parse and a positive Parse never both succeed on one frame.
        /// </summary>
        public const int NEGATIVE_RESPONSE_SERVICE_NUMBER = 0x7F;
        public int RequestServiceId { get; }
        public int ResponseCode { get; }
        public byte[] DataGram { get; }

        public NegativeResponse(int requestServiceId, int responseCode)
        {
            RequestServiceId = requestServiceId;
            ResponseCode = responseCode;
            // Always three bytes. Both ids are cut to their low 8 bits.
            DataGram = new byte[] { NEGATIVE_RESPONSE_SERVICE_NUMBER, (byte)requestServiceId, (byte)responseCode };
        }

        public static NegativeResponse Parse(byte[] data)
        {
            if (!UDSBytes.Is(data, NEGATIVE_RESPONSE_SERVICE_NUMBER, 3)) return null;
            // Any bytes past the third are ignored. For example, {0x7F, 0x22, 0x31} gives
            // RequestServiceId 0x22 and ResponseCode 0x31.
            return new NegativeResponse(data[1], data[2]);
        }
    }
}

namespace DiveCANNetwork
{
    /// <summary>
    /// The bytes of one link frame before SLIP framing; converts to and from a byte array.
    /// </summary>
    public class SLIPDatagram
    {
        public byte[] Bytes { get; }

        public SLIPDatagram(byte[] bytes)
        {
            Bytes = bytes;
        }

        public static implicit operator SLIPDatagram(byte[] bytes)
        {
            return new SLIPDatagram(bytes);
        }

        public static implicit operator byte[](SLIPDatagram datagram)
        {
            return datagram?.Bytes;
        }
    }
}

/*
 * Pads byte arrays and digit strings to a fixed minimum size.
 */
namespace Assets.Scripts.Utility
{
    public class PaddingUtil
    {
        public static byte[] PadBytes(byte[] bytes, int minSize)
        {
            // Copies the first minSize bytes and fills the rest with zeros, so {1,2} at size 4
            // gives {1,2,0,0}, and longer input is cut off.
            var result = new byte[minSize];

            for (var i = 0; i < minSize; i++)
            {
                if (i < bytes.Length)
                {
                    result[i] = bytes[i];
                }
                else
                {
                    result[i] = 0;
                }
            }

            return result;
        }

        public static string AddZerosToString(string numText, int minSize)
        {
            // Prepends zeros until the length reaches minSize: "7" with 3 gives "007", and longer
            // strings are returned unchanged.
            while (numText.Length < minSize)
            {
                numText = "0" + numText;
            }
            return numText;
        }
    }
}

using System;
using System.Linq;
using System.Text;

namespace DVT
{
    public class Conversion
    {

        protected Conversion() { }

        /// <summary>
        /// Converts a HyperHex data string to a sequence of 1s and 0s
        /// </summary>
        /// <param name="hexData">Hex date to convert</param>
        /// <returns>String containing 1s and 0s</returns>
        public static string HexToBin(string hexData)
        {
            return new HexToBin(hexData).ToString();
        }
    }

    public class HexToBin
    {

        private bool[] _bitArray;

        public HexToBin(string hexData)
        {
            byte[] ba = ParseByteString(hexData);
            if (ba != null && ba.Length > 0)
            {
                CreateArray(ba);
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (_bitArray != null && _bitArray.Length > 0)
            {
                for (int i = 0; i < _bitArray.Length; i++)
                {
                    if (_bitArray[i])
                    {
                        sb.Append('1');
                    }
                    else
                    {
                        sb.Append('0');
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Private method to convert byte values to a list of boolean values.
        /// </summary>
        /// <param name="byteArray">Array of byte values</param>
        private void CreateArray(byte[] byteArray)
        {
            _bitArray = new bool[byteArray.Length * 8];
            byte b, m;
            int ptr = 0;
            for (int i = 0; i < byteArray.Length; i++)
            {
                b = byteArray[i];
                m = 0x80;
                for (int j = 7; j >= 0; j--)
                {
                    if ((b & m) > 0)
                    {
                        _bitArray[ptr] = true;
                    }
                    else
                    {
                        _bitArray[ptr] = false;
                    }
                    ptr++;
                    m = (byte)(m >> 1);
                }
            }
        }



        /// <summary>
        /// Private method to parse hex data into byte values
        /// </summary>
        /// <param name="data">Raw data to parse</param>
        /// <returns>Byte array of values</returns>
        private byte[] ParseByteString(string data)
        {
            byte[] res = null;
            int newLength = 0;
            string byteString;

            if (data != null && data.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                data = data.Substring(2);
            }

            if (data != null && data.Length > 0)
            {

                if ((data.Length % 2) != 0)
                {
                    data = "0" + data;
                }

                if (data.Length == 2)
                {
                    data = "00" + data;
                }

                newLength = data.Length / 2;
                res = new byte[newLength];

                for (int i = 0; i < newLength; i++)
                {
                    byteString = data.Substring(i * 2, 2);
                    res[i] = Convert.ToByte(byteString, 16);
                }
            }
            return res;
        }
    }
}

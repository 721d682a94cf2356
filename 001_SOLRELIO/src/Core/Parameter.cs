/*
 * A typed device value that converts between Value and a fixed-length byte field. Pack builds
 * Length bytes from Value according to the DataType name, and Unpack reads a received buffer back
 * into Value. Multi-byte numbers travel most significant byte first, and an unknown DataType
 * throws in both directions.
 */
namespace SOLRELIO.Core
{
    using SOLRELIO.Client;
    using SOLRELIO.Common;
    using SOLRELIO.Util;
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 
    /// </summary>
    public class Parameter : IParameter
    {
        #region IParameter Members

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
        public int Length { get; set; }

        /// <summary>
        /// Gets or sets the type of the value.
        /// </summary>
        /// <value>The type of the value.</value>
        public string DataType { get; set; }

        public int Position { get; set; }
        public object Value { get; set; }
        public string Group { get; set; }

        #endregion IParameter Members

        #region Constructor

        public Parameter()
        { }

        #endregion Constructor

        #region IParameter Members

        /// <summary>
        /// Packs this instance.
        /// </summary>
        /// <returns></returns>
        public byte[] Pack()
        {
            // The buffer is always Length bytes, so Length must fit the chosen type or the copies
            // below throw.
            byte[] buffer = new byte[this.Length];
            switch (this.DataType)
            {
                case "Bool":
                    {
                        buffer[0] = Convert.ToBoolean(Value) == true ? (byte)1 : (byte)0;
                        break;
                    }
                default:
                    throw new NotSupportedException("Data Type not implemented");

                case "Byte":
                    {
                        buffer[0] = Convert.ToByte(Value);
                        break;
                    }

                case "Float":
                    {
                        byte[] temp = BitConverter.GetBytes(Convert.ToSingle(Value));
                        // On a little-endian host, reversing BitConverter's bytes gives
                        // most-significant-first order; Length is expected to be 4.
                        Array.Reverse(temp);
                        Array.Copy(temp, 0, buffer, 0, this.Length);
                        break;
                    }

                case "Int24":
                    {
                        byte[] temp = BitConverter.GetBytes(Convert.ToInt32(Value));
                        Array.Reverse(temp);
                        // Skipping index 0 drops the top byte and keeps the low three: 0x00123456
                        // packs as 12 34 56, and -1 packs as FF FF FF.
                        Array.Copy(temp, 1, buffer, 0, this.Length);
                        break;
                    }
                case "Int32":
                    {
                        byte[] temp = BitConverter.GetBytes(Convert.ToInt32(Value));
                        Array.Reverse(temp);
                        Array.Copy(temp, 0, buffer, 0, this.Length);
                        break;
                    }

                case "Int16":
                    {
                        byte[] temp = BitConverter.GetBytes(Convert.ToInt16(Value));
                        Array.Reverse(temp);
                        Array.Copy(temp, 0, buffer, 0, this.Length);
                        break;
                    }

                case "Packed":
                    {
                        string data = (string)Value;
                        // Upper-casing matters because only the low six bits of each character are
                        // kept: lowercase 'a' (0x61) would become 0x21 and decode as '!'.
                        data = data.ToUpper();
                        // Four 6-bit characters fill three bytes, so a 3-byte field holds 4
                        // characters; longer text is cut off, and short text is padded with 0x20,
                        // which decodes as a space.
                        int length = this.Length * 8 / 6;
                        byte[] tempBytes = new byte[data.Length];
                        char[] chars = data.ToCharArray();
                        int dataLength = 0;
                        for (int i = 0; i < data.Length; i++)
                        {
                            tempBytes[i] = i < data.Length ? (byte)chars[i] : (byte)' ';
                        }

                        int bufferPos = 0;
                        int count = 0;
                        int size = length;
                        while (size > 0)
                        {
                            uint num = 0;
                            for (int j = 0; j < 4; j++)
                            {
                                num <<= 6;
                                if (count < data.Length)
                                {
                                    num |= tempBytes[count] & (uint)(0x3F);
                                }
                                else
                                {
                                    num |= (uint)(0x20);
                                }

                                count++;
                            }

                            // Each group of four characters forms a 24-bit number whose three low
                            // bytes are written high byte first. Example: "AB" with Length 3 gives
                            // codes 01 02 20 20, the number 0x042820 and the bytes 04 28 20.
                            byte[] temp = BitConverter.GetBytes(num);
                            for (int j = 2; j >= 0; j--)
                            {
                                buffer[dataLength] = temp[j];
                                dataLength++;
                            }

                            size -= 4;
                        }

                        break;
                    }

                case "String":
                    {
                        char[] chars = Convert.ToString(Value).ToCharArray();
                        // Each character keeps only its low 8 bits, and unused bytes stay 0; text
                        // longer than Length throws IndexOutOfRangeException.
                        buffer = new byte[this.Length];
                        for (int i = 0; i < chars.Length; i++)
                        {
                            buffer[i] = (byte)(chars[i]);
                        }

                        break;
                    }

                case "Date":
                    {
                        DateTime date = Convert.ToDateTime(Value);
                        buffer[0] = Convert.ToByte(date.Day);
                        buffer[1] = Convert.ToByte(date.Month);

                        int year = Convert.ToInt32(date.Year);
                        int diff = year - 1900;
                        // The year is stored as an offset from 1900 in one byte, so only years
                        // 1900 to 2155 fit; any other year makes Convert.ToByte throw
                        // OverflowException.
                        buffer[2] = Convert.ToByte(diff);
                        break;
                    }
                
            }

            return buffer;
        }

        /// <summary>
        /// Unpacks the specified data buffer.
        /// </summary>
        /// <param name="dataBuffer">The data buffer.</param>
        public void Unpack(byte[] dataBuffer)
        {
            Guard.CollectionNotNullOrEmpty(dataBuffer, "dataBuffer");

            switch (this.DataType)
            {
                case "Bool":
                    {
                        // Only a byte of exactly 1 reads as true.
                        Value = dataBuffer[0] == 1 ? true : false;
                        break;
                    }

                case "Byte":
                    {
                        Value = dataBuffer[0];
                        break;
                    }

                case "Float":
                    {
                        //EIP is big endian (MSB-first
                        byte[] buffer = new byte[4];
                        // Reverses the first four bytes into BitConverter's little-endian order;
                        // any extra bytes are ignored.
                        buffer[0] = dataBuffer[3];
                        buffer[1] = dataBuffer[2];
                        buffer[2] = dataBuffer[1];
                        buffer[3] = dataBuffer[0];
                        Value = BitConverter.ToSingle(buffer, 0);
                        break;
                    }

                case "Int16":
                    {
                        byte[] buffer = new byte[] { dataBuffer[1], dataBuffer[0] };
                        // The first two bytes are copied in reverse order and the caller's array is
                        // left untouched, so a buffer starting 01 02 yields 258.
                        Value = BitConverter.ToInt16(buffer, 0);
                        break;
                    }
                case "Int24":
                    {
                        uint number = 0;
                        int i = 0;
                        int count = 0;

                        // Builds a uint from the first three bytes, most significant first: 12 34
                        // 56 gives 0x123456, and FF FF FF gives 16777215 with no sign extension.
                        while (count < 3)
                        {
                            number <<= 8;
                            number |= dataBuffer[i];
                            i++;
                            count++;
                        }
                        Value = number;
                        break;
                    }
                case "Int32":
                    {
                        uint number = 0;
                        int i = 0;
                        int count = 0;

                        while (count < 4)
                        {
                            number <<= 8;
                            number |= dataBuffer[i];
                            i++;
                            count++;
                        }
                        Value = (int)number;
                        break;
                    }

                case "Packed":
                    {
                        byte[] temp = new byte[this.Length];
                        // Length must be a multiple of 3, since each pass reads three bytes;
                        // Length 3 yields 4 characters.
                        int size = this.Length * 4 / 3;
                        char[] data = new char[size];
                        Array.Copy(dataBuffer, 0, temp, 0, temp.Length);
                        int dataLen = 0;
                        for (int i = 0; i < temp.Length; i += 3)
                        {
                            uint number = 0;
                            for (int j = 0; j < 3; j++)
                            {
                                number <<= 8;
                                number |= temp[i + j];
                            }

                            // Shifting left by 8 puts the 24 bits at the top, so each step reads
                            // the highest six bits and then moves the next six up.
                            number <<= 8;
                            for (int j = 0; j < 4; j++)
                            {
                                byte val = (byte)((number & 0xfc000000) >> 26);
                                // Codes with bit 0x20 set map to 0x20-0x3F (space, digits,
                                // punctuation), and the rest gain 0x40 and map to 0x40-0x5F; so 01
                                // decodes as 'A' and 20 as a space.
                                val = ((val & 0x20) == 0x20) ? val : (byte)(val | 0x40);
                                data[dataLen] = (char)val;
                                number <<= 6;
                                dataLen++;
                            }
                        }

                        // Removes the trailing padding spaces that Pack adds.
                        Value = new string(data).TrimEnd();
                        break;
                    }

                case "String":
                    {
                        char[] chars = new char[dataBuffer.Length];
                        for (int i = 0; i < dataBuffer.Length; i++)
                        {
                            chars[i] = (char)(byte)(dataBuffer[i]);
                        }

                        string str = new string(chars);
                        // Spaces and NUL bytes are trimmed from both ends, which covers both
                        // zero-filled and space-padded fields.
                        Value = str.Trim(new char[] { ' ', '\0' });
                        break;
                    }

                case "Date":
                    {
                        DeviceDateTimeFormatter formatter = new DeviceDateTimeFormatter();
                        int day = formatter.DayFormatter(dataBuffer[0]);
                        int month = formatter.MonthFormatter(dataBuffer[1]);
                        int year = formatter.YearFormatter(dataBuffer[2]);
                        // Each byte goes through DeviceDateTimeFormatter; the DateTime constructor
                        // throws if the resulting day, month and year don't form a valid date.
                        Value = new DateTime(year, month, day);
                        break;
                    }
                default:
                    // Unknown types throw ArgumentNullException here, unlike the
                    // NotSupportedException thrown by Pack.
                    throw new ArgumentNullException("Case not found Invalid or uncompleted data type " + this.DataType);
            }
        }

        #endregion IParameter Members
    }
}

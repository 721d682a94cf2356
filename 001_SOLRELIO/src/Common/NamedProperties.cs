using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SOLRELIO.Util;

namespace SOLRELIO.Common
{

    /// <summary>
    /// Dictionary of name/value paris
    /// </summary>
    [Serializable]
    public class NamedProperties : SerializableDictionary<string, string>, IDisposable
    {
        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="NamedProperties"/> class.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        public NamedProperties(IDictionary<string, string> dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedProperties"/> class.
        /// </summary>
        public NamedProperties()
            : base()
        {
        }
        #endregion constructors


        /// <summary>
        /// Splits the specified connection string.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <returns></returns>
        public static NamedProperties Split(string connectionString)
        {
            Guard.StringNotNullOrEmpty(connectionString, "connectionString");

            string[] nameValueVec = connectionString.Split(';');
            NamedProperties namedProperties = new NamedProperties();
            foreach (string nameValuePair in nameValueVec)
            {
                string[] elements = nameValuePair.Split(new[] { '=' }, 2);
                if (elements != null && elements.Length > 1)
                {
                    namedProperties[elements[0]] = elements[1];
                }
            }

            return namedProperties;
        }

        #region overrides

        /// <summary>
        /// Converts to its string representation.
        /// </summary>
        /// <returns>
        /// The string representation.
        /// </returns>
        public override string ToString()
        {
            if (Count == 0)
            {
                return string.Empty;
            }
            return NamedProperties.ToString(this);
        }

        #endregion

        /// <summary>
        /// Converts the named properties to its string representation.
        /// </summary>
        /// <param name="namedProperties"></param>
        /// <returns></returns>
        public static string ToString(NamedProperties namedProperties)
        {
            Guard.CollectionNotNullOrEmpty(namedProperties, "namedProperties");

            StringBuilder str = new StringBuilder();

            foreach (KeyValuePair<string, string> pair in namedProperties)
            {
                str.Append(pair.Key);
                str.Append("=");
                str.Append(pair.Value);
                str.Append(";");
            }
            return str.ToString();
        }
        /// <summary>
        /// Parses the addresses.
        /// </summary>
        /// <param name="address">The address.</param>
        public List<int> ParseToStringList(string address)
        {
            List<int> addressList = new List<int>();
            string[] addressArray = address.Split(',');
            if (addressArray != null)
            {
                foreach (string addrSpec in addressArray)
                {
                    string addr = addrSpec.Trim();
                    string[] range = addr.Split('-');
                    if (range != null)
                    {
                        if (!String.IsNullOrEmpty(addr))
                        {
                            if (range.Length == 1)
                            {
                                addressList.Add(Convert.ToInt32(addr));
                            }
                            else
                            {
                                int start = Convert.ToInt32(range[0]);
                                int end = Convert.ToInt32(range[1]);
                                for (int i = start; i <= end; i++)
                                {
                                    addressList.Add(i);
                                }
                            }
                        }
                    }
                }
            }
            return addressList;
        }

        public static List<int> ToList(string inputString)
        {
            Guard.StringNotNullOrEmpty(inputString, "inputString");

            List<int> addressList = new List<int>();
            StringBuilder sb = new StringBuilder(inputString);
            sb.Replace("[", "");
            sb.Replace("]", "");
            sb.Replace(" ", "");
            inputString = sb.ToString();
            string[] addressArray = inputString.Split(',');
            foreach (string addrSpec in addressArray)
            {
                try
                {
                    addressList.Add(Convert.ToInt32(addrSpec.Trim()));
                    continue;
                }
                catch (Exception ex)
                {
                    Log.Error("Named Properties :: ToList : Exception Occured" + ex);
                }
                if (addrSpec.Contains('-'))
                {
                    string[] range = addrSpec.Split('-');
                    if (range.Length == 1)
                    {
                        addressList.Add(Convert.ToInt32(range[0]));
                    }
                    else
                    {
                        int start = Convert.ToInt32(range[0]);
                        int end = Convert.ToInt32(range[1]);
                        for (int i = start; i <= end; i++)
                        {
                            addressList.Add(i);
                        }
                    }
                }
            }
            return addressList;
        }

        public static List<string> ToStringList(string inputString)
        {
            Guard.StringNotNullOrEmpty(inputString, "inputString");

            List<string> addressList = new List<string>();
            StringBuilder sb = new StringBuilder(inputString);
            sb.Replace("[", "");
            sb.Replace("]", "");
            sb.Replace(" ", "");
            inputString = sb.ToString();
            string[] addressArray = inputString.Split(',');
            foreach (string addrSpec in addressArray)
            {
                try
                {
                    addressList.Add(Convert.ToString(addrSpec.Trim()));
                }
                catch (Exception ex)
                {
                    Log.Error("Named Properties :: ToList : Exception Occured" + ex);
                }
            }
            return addressList;
        }

        /// <summary>
        /// Converts the named properties to an Activity Log String.
        /// </summary>
        /// <param name="connectionProperties"></param>
        /// <returns></returns>
        public static string ToActivityLogString(NamedProperties connectionProperties)
        {
            Guard.CollectionNotNullOrEmpty(connectionProperties, "connectionProperties");

            StringBuilder activeLoggingProperties = new StringBuilder();
            if (connectionProperties.ContainsKey("PORT"))
            {
                activeLoggingProperties.Append("Port=");
                activeLoggingProperties.Append(connectionProperties["PORT"]);
                activeLoggingProperties.Append(";");
                activeLoggingProperties.AppendLine();
            }
            if (connectionProperties.ContainsKey("ADDRESS"))
            {
                activeLoggingProperties.Append("Device Address=");
                activeLoggingProperties.Append(connectionProperties["ADDRESS"].ToString());
                activeLoggingProperties.Append(";");
                activeLoggingProperties.AppendLine();
            }
            if (connectionProperties.ContainsKey("BAUDRATE"))
            {
                activeLoggingProperties.Append("Baud Rate=");
                activeLoggingProperties.Append(connectionProperties["BAUDRATE"].ToString());
                activeLoggingProperties.Append(";");
                activeLoggingProperties.AppendLine();
            }
            if (connectionProperties.ContainsKey("PARITY"))
            {
                activeLoggingProperties.Append("Parity=");
                var message = "None";
                if (connectionProperties["PARITY"].ToString() == "1")
                {
                    message = "Odd";
                }
                if (connectionProperties["PARITY"].ToString() == "2")
                {
                    message = "Even";
                }
                activeLoggingProperties.Append(message);
                activeLoggingProperties.Append(";");
                activeLoggingProperties.AppendLine();
            }
            if (connectionProperties.ContainsKey("STOP_BITS"))
            {
                activeLoggingProperties.Append("Stop Bits=");
                var message = "One";
                if (connectionProperties["STOP_BITS"].ToString() == "1")
                {
                    message = "Two";
                }
                activeLoggingProperties.Append(message);
                activeLoggingProperties.Append(";");
                activeLoggingProperties.AppendLine();
            }
            if (connectionProperties.ContainsKey("CONNECTION_TYPE"))
            {
                activeLoggingProperties.Append("Protocol=");
                var message = connectionProperties["CONNECTION_TYPE"].ToString();
                if (connectionProperties["CONNECTION_TYPE"].ToString().ToLower().Contains("rtu"))
                {
                    message = "Modbus RTU";
                }
                if (connectionProperties["CONNECTION_TYPE"].ToString().ToLower().Contains("ascii"))
                {
                    message = "Modbus ASCII";
                }
                activeLoggingProperties.Append(message);
                activeLoggingProperties.Append(";");
                activeLoggingProperties.AppendLine();
            }

            return activeLoggingProperties.ToString();
        }

        #region utility methods

        /// <summary>
        /// Gets the value of the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Value  if key is not present returns string.empty.
        /// Does not throws any exception
        /// </returns>
        public string GetFailSafeString(string key)
        {
            Guard.StringNotNullOrEmpty(key, "key");

            if (this.ContainsKey(key))
            {
                return Convert.ToString(this[key]);
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the value of the specified key as integer.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Integer value  if key is not present returns -1.
        /// Does not throws any exception
        /// </returns>
        public int GetAsInteger(string key)
        {
            string value = GetFailSafeString(key);
            if (string.IsNullOrEmpty(value))
            {
                return -1;
            }
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Gets the value of the specified key as boolean.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Integer value  if key is not present returns false.
        /// Does not throws any exception
        /// </returns>
        public bool GetAsBool(string key)
        {
            string value = GetFailSafeString(key);
            if (string.IsNullOrEmpty(value) || value == "0")
            {
                return false;
            }
            if (value == "1")
            {
                return true;
            }
            bool result = false;
            bool.TryParse(value, out result);
            return result;
        }

        /// <summary>
        /// Gets the named properties value as string.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>value</returns>
        /// <exception cref="KeyNotFoundException ">Key is not found in the connection string</exception>
        public string GetValueAsString(string key)
        {
            if (ContainsKey(key))
            {
                return this[key];
            }
            throw new KeyNotFoundException("key " + key + " not found in the connection string");
        }

        /// <summary>
        /// Gets the value as string.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultString">Name of the default string.</param>
        /// <returns></returns>
        public string GetValueAsString(string key, string defaultString)
        {
            if (ContainsKey(key))
            {
                return this[key];
            }
            return defaultString;
        }

        /// <summary>
        /// Sets the value if no exists.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetValueIfNoExists(string key, string value)
        {
            if (!ContainsKey(key))
            {
                this[key] = value;
            }
        }


        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public NamedProperties Clone()
        {
            NamedProperties namedProperties = new NamedProperties((IDictionary<string, string>)this);

            return namedProperties;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all currently used resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all currently used resources.
        /// </summary>
        /// <param name="isDisposable">True if disposing else false.</param>
        protected virtual void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                Clear();
            }
        }
        #endregion
    }
}

/*
 * Extends DataTable with device metadata: device ID, source file name, sensor model and serial
 * number, plus lists of device tags and time zones.
 */
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;

namespace DBConverter
{
    public class DataTableExt : DataTable
    {
        public string DeviceID { get; set; }
        public string FileName { get; set; }
        public string SensorModel { get; set; }
        public string SensorSerialNumber { get; set; }
        public List<string> DeviceTags { get; set; }

        public List<string> TimeZones { get; set; }

        /// <summary>
        /// Both constructors create the two lists, so they start empty, never null.
        /// </summary>
        public DataTableExt()
        {
            DeviceTags = new List<string>();
            TimeZones = new List<string>();
        }

        public DataTableExt(string tableName) : base(tableName)
        {
            DeviceTags = new List<string>();
            TimeZones = new List<string>();
        }
    }
}

using System.Data;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DBConverter
{
    public class DataTableExt: DataTable
    {
        public string DeviceID { get; set; }
        public string SensorModel { get; set; }
        public string SensorSerialNumber { get; set; }
        public List<string> TimeZones { get; set; }
    }
}

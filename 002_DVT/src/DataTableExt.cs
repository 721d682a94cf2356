/*
 * Extends DataTable with string metadata (device ID, file name, sensor model and serial number)
 * and two string lists for tags and time zones.
 */
using System.Collections.Generic;

namespace DVT
{
   public class DataTableExt: System.Data.DataTable
    {
       public string DeviceID
       {
           get; set;
       }
       public string FileName
       {
           get; set;
       }

       public string SensorModel
       {
           get; set;
       }

       public string SensorSerialNumber
       {
           get; set;
       }

       public List<string> DeviceTags
       {
           get; set;
       }
       public List<string> TimeZones
       { get; set; }
       /// <summary>
       /// Both constructors create the two lists, so they start empty rather than null; the string
       /// properties start null.
       /// </summary>
       public DataTableExt() : base()
       {
           DeviceTags=new List<string>();
           TimeZones = new List<string>();
       }


       public DataTableExt(string tableName) : base(tableName)
        {
            DeviceTags = new List<string>();
            TimeZones = new List<string>();
        }


    }
}

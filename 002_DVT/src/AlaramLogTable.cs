/*
 * Holds one alarm-log row: AlaramLogDataParser fills Name, Category and Action from fixed columns,
 * DataTime as whole seconds from 1970 (0 when absent or unparsed), and Tag and TimeZone from the
 * file header.
 */
using System;

namespace DVT
{
    public class AlaramLogTable
    {
        public string Name
        {
            get;
            set;
        }
        public string Category
        {
            get;
            set;
        }
        public string Action
        {
            get;
            set;
        }
        public long? DataTime
        {
            get;
            set;
        }
        public string TimeZone
        {
            get;
            set;
        }
        public string Tag
        {
            get;
            set;
        }
    }
}

/*
 * Field-only record linking a variable's label and device ID to its name and table.
 */
namespace DBConverter
{
    public class VariableTableMap
    {
        public string Label;
        public string DeviceID;
        public string Name;
        public string TableName;
    }
}

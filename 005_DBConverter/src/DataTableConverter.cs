/*
 * Converts DataTable objects to and from JSON for Json.NET, carrying the extra metadata held by
 * DataTableExt (device ID, sensor model, serial number and time zones). WriteJson emits one object
 * with table metadata, a TimeZones array, a Columns array of column settings, a Rows array of
 * positional value arrays and a PrimaryKey array of column names, and ReadJson rebuilds a
 * DataTableExt from that same shape. The reader must add columns before rows and rows before the
 * primary key, since row values are placed by column position and key columns are looked up by
 * name among the added columns.
 */
using System;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using NLog;
using NLog.Fluent;


namespace DBConverter
{
    /// <summary>
    /// ReadJson always returns a DataTableExt, even when a plain DataTable is requested, so callers
    /// can cast the result to reach the device and time zone fields.
    /// </summary>
    public class DataTableConverter : JsonConverter
    {

        private readonly Logger log = LogManager.GetCurrentClassLogger();

        public override bool CanConvert(Type objectType)
        {
            // True for DataTable and every type derived from it, including DataTableExt.
            return typeof(DataTable).IsAssignableFrom(objectType);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The whole table object is loaded first so properties can be read by name regardless
            // of the order they appear in the JSON.
            var obj = JObject.Load(reader);
            var dataTable = new DataTableExt();

            // Each metadata field is optional; a missing property leaves the DataTableExt default,
            // so JSON lacking these fields still loads.
            if (obj["TableName"] != null)
            {
                dataTable.TableName = obj["TableName"].ToString();
            }
            if (obj["DeviceID"] != null)
            {
                dataTable.DeviceID = obj["DeviceID"].ToString();
            }
            if (obj["SensorModel"] != null)
            {
                dataTable.SensorModel = obj["SensorModel"].ToString();
            }
            if (obj["SensorSerialNumber"] != null)
            {
                dataTable.SensorSerialNumber = obj["SensorSerialNumber"].ToString();
            }

            // Without a Columns array the table is returned with only its name and device
            // metadata; TimeZones, rows and primary key are not read in that case even if present.
            if (obj["Columns"] == null)
            {
                return dataTable;
            }

            // Each TimeZones element is expected to be an object keyed by its own position, as
            // WriteJson produces. The counter advances for every element, so an element whose key
            // does not match its index adds nothing: [{TimeZone0:a},{X:b},{TimeZone2:c}] gives the
            // list [a, c].
            if (obj["TimeZones"] != null)
            {
                // An empty array yields an empty list rather than null, so a table written with
                // TimeZones null reads back with an empty list.
                dataTable.TimeZones = new List<string>();
                var timeZoneCount = 0;
                foreach (var timeZoneToken in obj["TimeZones"])
                {
                    var timeZone = timeZoneToken.SelectToken("TimeZone" + timeZoneCount);
                    if (timeZone != null)
                    {
                        dataTable.TimeZones.Add(timeZone.Value<string>());
                    }
                    timeZoneCount++;
                }
            }

            // Each column property is optional; a missing one keeps the setting of a new
            // DataColumn, whose data type is String.
            foreach (var column in obj["Columns"])
            {
                var obj2 = new DataColumn();
                var token = column.SelectToken("AllowDBNull");
                if (token != null)
                {
                    obj2.AllowDBNull = token.Value<bool>();
                }
                token = column.SelectToken("AutoIncrement");
                if (token != null)
                {
                    obj2.AutoIncrement = token.Value<bool>();
                }
                token = column.SelectToken("AutoIncrementSeed");
                if (token != null)
                {
                    obj2.AutoIncrementSeed = token.Value<long>();
                }
                token = column.SelectToken("AutoIncrementStep");
                if (token != null)
                {
                    obj2.AutoIncrementStep = token.Value<long>();
                }
                token = column.SelectToken("Caption");
                if (token != null)
                {
                    obj2.Caption = token.Value<string>();
                }
                token = column.SelectToken("ColumnName");
                if (token != null)
                {
                    obj2.ColumnName = token.Value<string>();
                }
                // The stored short type name is turned back into a type by prefixing the System
                // namespace, so Int32 becomes System.Int32; Byte[] is mapped directly to the byte
                // array type.
                token = column.SelectToken("DataType");
                if (token != null)
                {
                    string typeName = token.Value<string>();

                    if (typeName == "Byte[]")
                    {
                        obj2.DataType = typeof(Byte[]);
                    }
                    else
                    {
                        obj2.DataType = Type.GetType("System." + typeName);
                    }
                }
                // Enum.Parse matches the member name WriteJson writes with ToString, such as Local
                // or Utc; an unknown name throws.
                token = column.SelectToken("DateTimeMode");
                if (token != null)
                {
                    obj2.DateTimeMode = (DataSetDateTime)Enum.Parse(typeof(DataSetDateTime), token.Value<string>());
                }
                // Defaults are applied only to non auto-increment columns. This step must follow
                // the DataType step, because the switch picks a parser from the column's type
                // name.
                if (!obj2.AutoIncrement)
                {
                    token = column.SelectToken("DefaultValue");
                    if (token != null)
                    {
                        // The token text is parsed with the column type's TryParse; on failure the
                        // column keeps its default of DBNull. For an Int32 column, a token 42 sets
                        // DefaultValue to the int 42, while "abc" leaves it unset. String columns
                        // take the text as is, and Byte[] columns and unlisted type names get no
                        // default.
                        switch (obj2.DataType.Name)
                        {
                            case "Byte[]":
                                break;
                            case "Boolean":
                                bool defaultValue = false;
                                if (bool.TryParse(token.ToString(), out defaultValue))
                                {
                                    obj2.DefaultValue = defaultValue;
                                }
                                break;
                            case "Byte":
                                byte defbyteValue = 0;
                                if (byte.TryParse(token.ToString(), out defbyteValue))
                                {
                                    obj2.DefaultValue = defbyteValue;
                                }
                                break;
                            case "Char":
                                char defCharValue = ' ';
                                if (char.TryParse(token.ToString(), out defCharValue))
                                {
                                    obj2.DefaultValue = defCharValue;
                                }
                                break;
                            case "DateTime":
                                DateTime datetimeValue;
                                if (DateTime.TryParse(token.ToString(), out datetimeValue))
                                {
                                    obj2.DefaultValue = datetimeValue;
                                }
                                break;
                            case "Decimal":
                                decimal decimalValue;
                                if (decimal.TryParse(token.ToString(), out decimalValue))
                                {
                                    obj2.DefaultValue = decimalValue;
                                }
                                break;
                            case "Double":
                                double doubleValue;
                                if (double.TryParse(token.ToString(), out doubleValue))
                                {
                                    obj2.DefaultValue = doubleValue;
                                }
                                break;
                            case "Guid":
                                Guid guiValue;
                                if (Guid.TryParse(token.ToString(), out guiValue))
                                {
                                    obj2.DefaultValue = guiValue;
                                }
                                break;
                            case "Int16":
                                Int16 int16Value;
                                if (Int16.TryParse(token.ToString(), out int16Value))
                                {
                                    obj2.DefaultValue = int16Value;
                                }
                                break;
                            case "Int32":
                                Int32 int32Value;
                                if (Int32.TryParse(token.ToString(), out int32Value))
                                {
                                    obj2.DefaultValue = int32Value;

                                }
                                break;
                            case "Int64":
                                Int64 int64Value;
                                if (Int64.TryParse(token.ToString(), out int64Value))
                                {
                                    obj2.DefaultValue = int64Value;
                                }
                                break;
                            case "SByte":
                                SByte sbyteValue;
                                if (SByte.TryParse(token.ToString(), out sbyteValue))
                                {
                                    obj2.DefaultValue = sbyteValue;
                                }
                                break;
                            case "Single":
                                Single floatValue;
                                if (Single.TryParse(token.ToString(), out floatValue))
                                {
                                    obj2.DefaultValue = floatValue;
                                }
                                break;
                            case "String":
                                obj2.DefaultValue = token.ToString();
                                break;
                            case "TimeSpan":
                                TimeSpan timeSpanValue;
                                if (TimeSpan.TryParse(token.ToString(), out timeSpanValue))
                                {
                                    obj2.DefaultValue = timeSpanValue;
                                }
                                break;
                            case "UInt16":
                                UInt16 unshortInt16Value;
                                if (UInt16.TryParse(token.ToString(), out unshortInt16Value))
                                {
                                    obj2.DefaultValue = unshortInt16Value;
                                }
                                break;
                            case "UInt32":
                                UInt32 uintValue;
                                if (UInt32.TryParse(token.ToString(), out uintValue))
                                {
                                    obj2.DefaultValue = uintValue;
                                }
                                break;
                            case "UInt64":
                                UInt64 ulongValue;
                                if (UInt64.TryParse(token.ToString(), out ulongValue))
                                {
                                    obj2.DefaultValue = ulongValue;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }

                // The Ordinal value written by WriteJson is not read back; a column's position
                // comes from the order it is added to the table.
                token = column.SelectToken("MaxLength");
                if (token != null)
                {
                    obj2.MaxLength = token.Value<int>();
                }
                token = column.SelectToken("ReadOnly");
                if (token != null)
                {
                    obj2.ReadOnly = token.Value<bool>();
                }
                token = column.SelectToken("Unique");
                if (token != null)
                {
                    obj2.Unique = token.Value<bool>();
                }
                dataTable.Columns.Add(obj2);
            }
            // Each row is a JSON array whose items are assigned to columns by position through
            // ItemArray, so values must follow the order of the Columns array.
            if (obj["Rows"] != null)
            {
                foreach (var jtoken in obj["Rows"])
                {
                    var dataRow = dataTable.NewRow();
                    dataRow.ItemArray = jtoken.ToObject<object[]>();
                    dataTable.Rows.Add(dataRow);

                }
            }

            // Key columns are matched by name among the columns just added; a name that matches
            // none is logged and skipped, so the key is built from the remaining names. Setting
            // PrimaryKey after the rows are loaded puts a unique constraint on the values already
            // present.
            if (obj["PrimaryKey"] != null)
            {
                var pks = new List<DataColumn>();
                foreach (var pkName in obj["PrimaryKey"])
                {
                    var dc = dataTable.Columns[pkName.ToString()];
                    if (dc == null)
                    {
                        log.Error("DataTableJsonConverter.cs :: ReadJson() - Invalid primary key");
                        continue;
                    }
                    pks.Add(dc);
                }
                dataTable.PrimaryKey = pks.ToArray();
            }
            return dataTable;
        }
        /// <summary>
        /// Every property is written on each call, empty arrays included, so the output always has
        /// the full shape ReadJson looks for. The value is treated as a DataTableExt to reach the
        /// device, sensor and time zone fields.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dataTable = value as DataTableExt;
            writer.WriteStartObject();
            writer.WritePropertyName("TableName");
            writer.WriteValue(dataTable.TableName);

            // Following property adding into Json as part of device info enhancement, will not break older version app.
            writer.WritePropertyName("DeviceID");
            writer.WriteValue(dataTable.DeviceID);

            writer.WritePropertyName("SensorModel");
            writer.WriteValue(dataTable.SensorModel);
            writer.WritePropertyName("SensorSerialNumber");
            writer.WriteValue(dataTable.SensorSerialNumber);

            // Add TimeZone details
            writer.WritePropertyName("TimeZones");
            writer.WriteStartArray();

            // A null list produces an empty array. Each zone is wrapped in its own object keyed by
            // position, so [a, b] is written as [{TimeZone0: a}, {TimeZone1: b}], the form
            // ReadJson expects.
            if (dataTable.TimeZones != null)
            {
                var TimeZoneCount = 0;
                foreach (var timeZone in dataTable.TimeZones)
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("TimeZone" + TimeZoneCount);

                    writer.WriteValue(timeZone);

                    TimeZoneCount++;

                    writer.WriteEndObject();
                }

            }

            writer.WriteEndArray();

            writer.WritePropertyName("Columns");

            writer.WriteStartArray();

            // Columns are written in the table's column order, which ReadJson relies on to place
            // row values.
            foreach (DataColumn column in dataTable.Columns)
            {
                writer.WriteStartObject();

                writer.WritePropertyName("AllowDBNull");
                writer.WriteValue(column.AllowDBNull);
                writer.WritePropertyName("AutoIncrement");
                writer.WriteValue(column.AutoIncrement);
                writer.WritePropertyName("AutoIncrementSeed");
                writer.WriteValue(column.AutoIncrementSeed);
                writer.WritePropertyName("AutoIncrementStep");
                writer.WriteValue(column.AutoIncrementStep);
                writer.WritePropertyName("Caption");
                writer.WriteValue(column.Caption);
                writer.WritePropertyName("ColumnName");
                writer.WriteValue(column.ColumnName);
                // Type.Name gives the short name without namespace, such as Int32 or Byte[], which
                // ReadJson prefixes with System. when reading back.
                writer.WritePropertyName("DataType");
                if (column.DataType.Name == "Byte[]")
                {
                    writer.WriteValue("Byte[]");
                }
                else
                {
                    writer.WriteValue(column.DataType.Name);
                }
                writer.WritePropertyName("DateTimeMode");
                writer.WriteValue(column.DateTimeMode.ToString());
                writer.WritePropertyName("DefaultValue");
                writer.WriteValue(column.DefaultValue);
                writer.WritePropertyName("MaxLength");
                writer.WriteValue(column.MaxLength);
                writer.WritePropertyName("Ordinal");
                writer.WriteValue(column.Ordinal);
                writer.WritePropertyName("ReadOnly");
                writer.WriteValue(column.ReadOnly);
                writer.WritePropertyName("Unique");
                writer.WriteValue(column.Unique);

                writer.WriteEndObject();
            }

            writer.WriteEndArray();

            writer.WritePropertyName("Rows");
            writer.WriteStartArray();

            foreach (DataRow row in dataTable.Rows)
            {
                // Deleted and detached rows are left out, since a deleted row's current values
                // cannot be read through the indexer. Each remaining row becomes a flat array with
                // one value per column, in column order.
                if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                {
                    writer.WriteStartArray();

                    for (int i = 0; i <= dataTable.Columns.Count - 1; i++)
                    {
                        writer.WriteValue(row[i]);
                    }

                    writer.WriteEndArray();
                }
            }

            writer.WriteEndArray();

            writer.WritePropertyName("PrimaryKey");

            writer.WriteStartArray();

            // The key is written as column names, which ReadJson matches back against the Columns
            // array; a table without a key gets an empty array.
            if (dataTable.PrimaryKey.Length != 0)
            {
                foreach (DataColumn column in dataTable.PrimaryKey)
                {
                    writer.WriteValue(column.ColumnName);
                }

            }
            writer.WriteEndArray();

            writer.WriteEndObject();
        }
    }
}

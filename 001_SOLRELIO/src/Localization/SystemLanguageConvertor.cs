/*
 * Converts raw data to the CLR type named by a data type string, returning the converted object
 * through value and true on success. Type names are matched case-insensitively, and dates pass
 * through untouched. An unknown type name is logged but still counts as success, with the data
 * returned as it is.
 */
using System;
using System.Windows.Controls;

using DPI.Util;
using SOLRELIO.Common;

namespace SOLRELIO.Localization
{
    public static class SystemLanguageConvertor
    {
        public static bool ConvertValueToNativeType(VariableDefinition itemDefinition, object sourceData,
                                                    out object value)
        {
            // DataType is read before the conversion's try block, so a null definition throws to
            // the caller instead of returning false.
            return ConvertValueToNativeType(itemDefinition.DataType, sourceData, out value);
        }

        public static bool ConvertValueToNativeType(string dataType, object sourceData,
                                                    out object value)
        {
            bool retVal = true;
            // value starts as the raw data, so it still holds that data when conversion fails or
            // the type is unknown.
            value = sourceData;
            try
            {
                switch (dataType.ToLower())
                {
                    case "bool":
						// "1" and "0" map to true and false directly. Other text goes to
						// Convert.ToBoolean, which accepts "True" or "false" but throws on "yes",
						// and then the method returns false.
						if (sourceData.ToString() == "1")
						{
							value = true;
						}
						else if (sourceData.ToString() == "0")
						{
							value = false;
						}
						else
						{
							value = Convert.ToBoolean(sourceData);
						}
                        break;

                    case "byte":
                        // Out-of-range input, such as 300 for a byte, throws OverflowException and
                        // the method returns false; null converts to 0.
                        value = Convert.ToByte(sourceData);
                        break;
                    case "int32":
                    case "int":
                        value = Convert.ToInt32(sourceData);
                        break;
                    case "float":
                        value = Convert.ToSingle(sourceData);
                        break;
                    case "uint32":
                        value = Convert.ToUInt32(sourceData);
                        break;
                    case "int16":
                        value = Convert.ToInt16(sourceData);
                        break;
                    case "uint16":
                        value = Convert.ToUInt16(sourceData);
                        break;
                    case "string":
                        value = Convert.ToString(sourceData);
                        break;
                    case "double":
                        value = Convert.ToDouble(sourceData);
                        break;
                    case "int64":
                        value = Convert.ToInt64(sourceData);
                        break;
                    case "uint64":
                        value = Convert.ToUInt64(sourceData);
                        break;
                    case "datetime":
                    case "date":
                        value = sourceData;
                        break;
                    case "int8":
                        // int8 is widened to Int32 and not range-checked, so 300 converts without
                        // error.
                        value = Convert.ToInt32(sourceData);
                        break;
                    default:
                        Log.Error(string.Format("Data type {0} not supported to convert the data", dataType));
                        break;
                        
                }
            }
            catch(Exception e)
            {
                retVal = false;
                Log.Error(string.Format("Exception occurred while converting data, type = {0}", dataType), e);
            }
            return retVal;
        }
    }
}

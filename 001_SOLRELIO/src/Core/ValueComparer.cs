/*
 * Compares two values after coercing them to the data type named in the constructor, and offers
 * static helpers for range checks and conversion.
 */
using System;
using System.Collections;
using System.Globalization;

namespace SOLRELIO.Core
{
	public class ValueComparer
	{
		private readonly string _DataType;

		public ValueComparer(string dataType)
		{
			_DataType = dataType;
		}

		private object ConvertTo(object value)
		{
			object convertedValue = null;
			switch (_DataType)
			{
				case "Double":
					// Rounded to 5 decimal places, so 1.0000001 and 1.0 both become 1.
					convertedValue = Math.Round(Convert.ToDouble(value), 5);
					break;
				case "Float":
					float f;
					bool isParsed = float.TryParse(value.ToString(), out f);
					// Text that does not parse as a float leaves the result null.
					if (!isParsed)
						break;
					convertedValue = Math.Round(Convert.ToSingle(value), 5);
					break;
				case "Byte":
					convertedValue = Convert.ToByte(value);
					break;
				case "UInt16":
					double result;
					// Accepts any number whose whole part fits 0 to 65535 and truncates it: "3.7"
					// becomes 3, while "70000" or "-1" give null.
					bool canConvert = double.TryParse(value.ToString(), out result)
						&& Math.Truncate(result) >= ushort.MinValue && Math.Truncate(result) <= ushort.MaxValue;
					if (!canConvert)
						break;
					convertedValue = Convert.ToUInt16(Math.Truncate(Convert.ToDouble(value)));
					break;
				case "Int":
					convertedValue = Convert.ToInt32(value);
					break;
				case "Bool":
					try
					{
                        // "1" and "0" map to true and false; other text goes to Convert.ToBoolean,
                        // and a failure is logged and yields null.
                        if (value.ToString() == "1" || value.ToString() == "0")
                            convertedValue = value.ToString() == "1";
                        else
                            convertedValue = Convert.ToBoolean(value);
					}
					catch (Exception ex)
					{
						Log.Error("Exception Captured", ex);
					}
                    break;
				default:
					convertedValue = Convert.ToString(value);
					break;
			}
			return convertedValue;
		}

		public int Comapre(object l, object r)
		{
			// Two nulls are equal; a null l with a non-null r gives 1, and the reverse gives -1.
			if (r == null && l == null)
				return 0;

			if (r != null && l == null)
				return 1;

			if (l != null && r == null)
				return -1;

		    var comparer = new Comparer(CultureInfo.CurrentCulture);

		    // Float and Real return 0 when the two values differ by less than float.Epsilon and 1
		    // otherwise, whichever is larger.
		    if (_DataType == "Float" || _DataType == "Real")
		    {
		        var valueFromDevicel = Convert.ToSingle(l);
		        var valueFromDeviceR = Convert.ToSingle(r);
		        var areEqual = Math.Abs(valueFromDevicel - valueFromDeviceR) < float.Epsilon;
		        if (areEqual)
		            return 0;
		        return 1;
		    }
		    if (_DataType == "Dobule")
		    {
		        var valueFromDevicel = Convert.ToDouble(l);
		        var valueFromDeviceR = Convert.ToDouble(r);
		        var areEqual = Math.Abs(valueFromDevicel - valueFromDeviceR) < double.Epsilon;
		        if (areEqual)
		            return 0;
		        return 1;
		    }
		    // Arguments go in as r then l, so the sign follows r against l: for Int, l=2 and r=5
		    // gives a positive result.
		    return comparer.Compare(ConvertTo(r), ConvertTo(l));
		}

		public static bool IsValueWithInRange<T>(T value, object lowerRange, object upperRange) where T : IConvertible,IComparable
		{
			if (value != null)
			{
				// A null bound becomes 0 of type T, and both bounds are inclusive.
				var low = ConvertTo<T>(lowerRange);
				var upper = ConvertTo<T>(upperRange);
				if(value.CompareTo(low) < 0 || value.CompareTo(upper) > 0)
					return false;
				return true;
			}
			return false;
		}

		public static T ConvertTo<T>(object sourceValue) where T:IConvertible
		{
			var convertedValue = sourceValue;
			if (sourceValue == null)
				convertedValue = 0;
			return (T)Convert.ChangeType(convertedValue,typeof(T));
		}
	}
}

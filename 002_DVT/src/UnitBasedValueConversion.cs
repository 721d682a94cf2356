/*
 * Converts a logged reading into the units currently set on the device by reading the audit trail
 * once at construction and then, per variable, finding the newest change to that variable's unit
 * address. The constructor resolves the mappings and the variable section from the container, then
 * loads the audit trail and pre-selects the three special-unit row sets, so all of these exist
 * before any conversion call. ConvertOlderToNewerUnitValue caches the looked-up unit for the last
 * variable name and reuses it until a different name arrives. When a special unit applies, its
 * factor is multiplied in before the unit conversion. After Dispose every call returns its input
 * unchanged.
 */
using SOLRELIO.Configuration;
using ProcessViz.Infrastructure;
using System;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using Microsoft.Practices.Unity;
using NLog;

namespace DVT
{
    public class UnitBasedValueConversion : IDisposable
    {
        /// <summary>
        /// Audit-trail rows, newest first; null after Dispose, which makes every conversion return
        /// its input.
        /// </summary>
        private DataTable _ChangeLogTable = null;
        /// <summary>
        /// Rows for the cached variable's unit address; the initial 1000 null entries are not
        /// empty, so the first call still looks up because _ConvertingVariable is empty.
        /// </summary>
        private DataRow[] _FoundRows = new DataRow[1000];
        private string _AddressValue = string.Empty;
        private string _VariableUnitLabel;
        private string _ConvertingVariable = string.Empty;
        private string _VariableUnit;
        /// <summary>
        /// Unit code text taken from a row's NewValue; it is also parsed as an int for
        /// ConvertToCommon.
        /// </summary>
        private string _UnitValue;
        private DataRow[] _MassSpecialUnitRows = new DataRow[100];
        private DataRow[] _VolumeSpecialUnitRows = new DataRow[100];
        private DataRow[] _GasVolumeSpecialUnitRows = new DataRow[100];
        private DataVizUnitVariableDefinition _FinalUnit = null;
        private Mapping _VariableUnitMapping { get; set; }
        private SOLRELIO.Configuration.Section _VariableSection { get; set; }
        private Mapping UnitCodeMapping { get; set; }
        private Mapping UnitStringMapping { get; set; }
        private Document _Document { get; set; }
        private DVTUnits _DVTUnits { get; set; }
        private readonly IUnityContainer _Container;
        private Mapping _5700VariableMapping { get; set; }
        private IConfiguration Configuration { get; set; }
        /// <summary>
        /// Culture used to parse special-unit factors from NewValue text.
        /// </summary>
        private readonly CultureInfo _AssignFormatter;
		private readonly Logger log = LogManager.GetCurrentClassLogger();

		public UnitBasedValueConversion(IUnityContainer container, Document document)
        {
            _Container = container;
            _Document = document;
            _VariableUnitMapping = _Container.Resolve<Mapping>("variableUnitMapping");
            UnitCodeMapping = _Container.Resolve<Mapping>("UnitCodeMapping");
            _5700VariableMapping = _Container.Resolve<Mapping>("Gen5VariableMapping");
            UnitStringMapping = _Container.Resolve<Mapping>("UnitStringMapping");
            Configuration = _Container.Resolve<IConfiguration>();
            _VariableSection = Configuration.GetSection("variableSection");
            _AssignFormatter = AssignFormatter.AssignIFormatter();
            _DVTUnits = new DVTUnits();
            // Must run after _Document is set; the audit trail is queried only here, so entries
            // logged later are not seen.
            UnitConversion();
        }

        private void UnitConversion()
        {
            // Sorting newest first makes index 0 of every Select result the latest change for that
            // address.
            _ChangeLogTable = _Document.GetDataTable("SELECT datetime(DateTime,'unixepoch') as DateTime,Address,name,OldValue,Newvalue,unit,host FROM AuditTrail order by datetime DESC");
            _MassSpecialUnitRows = _ChangeLogTable.Select(string.Format("Address = '{0}'", "237"));
            _VolumeSpecialUnitRows = _ChangeLogTable.Select(string.Format("Address='{0}'", "239"));
            _GasVolumeSpecialUnitRows = _ChangeLogTable.Select(string.Format("Address='{0}'", "2605"));
        }

        public double ConvertOlderToNewerUnitValue(string variableName, double variableValue)
        {
            if (_ChangeLogTable != null && _ChangeLogTable.Rows.Count > 0)
            {
                // Rows and unit strings are reused while the same variable name repeats; a new
                // name triggers a fresh lookup.
                if (_ConvertingVariable == string.Empty || _ConvertingVariable != variableName || _FoundRows.Count() == 0)
                {
                    try
                    {
						// Unmapped variables come back unchanged, and since _ConvertingVariable is
						// not updated, the lookup is tried again on the next call.
						if (!_VariableUnitMapping.MappingDictonary.ContainsKey(variableName))
                            return variableValue;
                        _FoundRows = _ChangeLogTable.Select(string.Format("Address = '{0}'", _VariableUnitMapping.MappingDictonary[variableName]));

                    }
                    catch (Exception ex)
                    {
                        // The failure is logged rather than thrown, so the caller still gets a
                        // value.
                        log.Error("LaunchScreenVM  ConvertOlderToNewerUnitValue " + variableName + "Doesn't have any value " + ex.Message);
                    }
                    _ConvertingVariable = variableName;

                    if (_FoundRows.Any())
                    {
                        AssignNewUnits();
                    }
                    else
                    {
                        _UnitValue = string.Empty;
                        _VariableUnit = string.Empty;
                        _AddressValue = string.Empty;
                    }
                }
                // Without a unit code, a unit key or the section, the value is returned as
                // recorded.
                if (!string.IsNullOrEmpty(_UnitValue) && !string.IsNullOrEmpty(_VariableUnit) && _VariableSection != null)
                {
                    _FinalUnit = _VariableSection.GetElement(_VariableUnit) as DataVizUnitVariableDefinition;

                    var datatype = Type.GetType("System.UInt16");
                    double y=0;
                    // A failed parse leaves 0, which matches no address test in
                    // ConvertValueOnSpecialUnits, so only the plain unit conversion runs.
                    double.TryParse(_AddressValue, out y);
                    double z = 0;
                    double.TryParse(_UnitValue, out z);
                    return ConvertValueOnSpecialUnits(variableValue, datatype, y, z);
                }
            }

            return variableValue;
        }

        /// <summary>
        /// Checks mass, then volume, then gas volume. The first set whose address and unit code
        /// both match supplies a factor from its newest row, and the product goes to ConvertValue;
        /// later sets are not checked. Example: y 39, z 253 and a newest mass NewValue of 2.5 turn
        /// 10 into ConvertValue of 25. An unparsable factor leaves 0, so the product is 0.
        /// </summary>
        private double ConvertValueOnSpecialUnits(double variableValue,Type datatype,double y, double z)
        {
            
            if (_MassSpecialUnitRows.Any())
            {
                if (y == 39 || y == 45)
                {
                    if (z == 251 || z == 253 || z == 255)
                    {
                        double specialValue = 0;
                        double.TryParse(_MassSpecialUnitRows[0]["NewValue"].ToString(), NumberStyles.Any, _AssignFormatter, out specialValue);
                        return ConvertValue(datatype, variableValue * specialValue);
                    }
                }
            }

            if (_VolumeSpecialUnitRows.Any())
            {
                if (y == 42 || y == 46)
                {
             
                    if(z==251|| z==253 || z == 255)
                    {
                        double specialValue = 0;
                        double.TryParse(_VolumeSpecialUnitRows[0]["NewValue"].ToString(), NumberStyles.Any, _AssignFormatter, out specialValue);
                        return ConvertValue(datatype, variableValue * specialValue);
                    }
                }
            }

            if (_GasVolumeSpecialUnitRows.Any())
            {
                if (y == 2601 || y == 2602)
                {
                    if (z == 251 || z == 253 || z == 255)
                    {
                        double specialValue = 0;
                        double.TryParse(_GasVolumeSpecialUnitRows[0]["NewValue"].ToString(), NumberStyles.Any, _AssignFormatter, out specialValue);
                        return ConvertValue(datatype, variableValue * specialValue);
                    }
                }
            }
            return ConvertValue(datatype, variableValue);
        }

        /// <summary>
        /// Takes the unit code from the newest rows, then maps it back to a label and a unit key by
        /// reverse lookup.
        /// </summary>
        private void AssignNewUnits()
        {
           // Column 0 is the DateTime text, so this collects the rows sharing the newest timestamp
           // and takes the last of them; with a single row, that row is used.
           var address = _FoundRows[0].ItemArray[0].ToString();
            if(_FoundRows.Count()>=2)
            {
                 var foundrow  = new System.Collections.Generic.List<DataRow>();
                int i = 0;
                foreach( DataRow row in _FoundRows)
                {
                    if(row.ItemArray[0].ToString()==address)
                    {
                        foundrow.Add(row);
                    }
                }
                i = foundrow.Count - 1;
                if (foundrow.Count >= 1)
                {
                    _UnitValue = foundrow[i]["NewValue"].ToString();
                }else
                _UnitValue = _FoundRows[0]["NewValue"].ToString();
            }else
            _UnitValue = _FoundRows[0]["NewValue"].ToString();
            _AddressValue = _FoundRows[0]["Address"].ToString();
            // Finds the label whose code equals _UnitValue, then the unit key whose string equals
            // that label; either is null when nothing matches.
            _VariableUnitLabel = UnitCodeMapping.MappingDictonary.FirstOrDefault(item => item.Value == _UnitValue).Key;
            _VariableUnit = UnitStringMapping.MappingDictonary.FirstOrDefault(item => item.Value == _VariableUnitLabel).Key;
        }

        /// <summary>
        /// Converts only when the unit label is a known code key; otherwise the value passes
        /// through. _FinalUnit is fetched here if not yet set, and its conversion table is handed
        /// to ConvertToCommon with the integer unit code.
        /// </summary>
        private double ConvertValue(Type dataType, double value)
        {
            if (UnitCodeMapping.MappingDictonary.ContainsKey(_VariableUnitLabel))
            {
                int z;
                // A non-numeric code parses to 0.
                int.TryParse(_UnitValue, out z);
                if (_FinalUnit == null)
                    _FinalUnit = _VariableSection.GetElement(_VariableUnit) as DataVizUnitVariableDefinition;

                value = _DVTUnits.ConvertToCommon(UnitConversionType.User, z, value, _FinalUnit.ConversionTable);

                return value;
            }
            return value;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clears the table and resets all cached lookups so a later call cannot reuse them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_ChangeLogTable != null)
                {
                    if (_ChangeLogTable.Rows != null)
                    {
                        _ChangeLogTable.Rows.Clear();
                    }
                    if (_ChangeLogTable.Columns != null)
                    {
                        _ChangeLogTable.Columns.Clear();
                    }
                    _ChangeLogTable = null;
                }

                _MassSpecialUnitRows = null;
                _VolumeSpecialUnitRows = null;
                _GasVolumeSpecialUnitRows = null;
                _ConvertingVariable = string.Empty;
                _FoundRows = null;
                _FinalUnit = null;
                _UnitValue = string.Empty;
                _AddressValue = string.Empty;
                _VariableUnitLabel = string.Empty;
                _VariableUnit = string.Empty;
            }
        }
    }
}

// Stand-in device (no transport or field device here): the data source of the stand-in device. It
// holds the device's items in memory by name, starting from the values that the device's
// configuration (variableSection) gives them. A read or write of an item answers Good; an item the
// device doesn't hold, or a value that doesn't convert to the item's data type, answers Bad.
using System.Collections.Generic;
using System.Linq;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Core;
using SOLRELIO.Data;
using SOLRELIO.Localization;
using SOLRELIO.Network;

namespace StandInDevice
{
    public class MemoryDataSource : DataSource
    {
        private readonly Dictionary<string, object> _Values = new Dictionary<string, object>();
        private readonly Dictionary<string, string> _DataTypes = new Dictionary<string, string>();

        public MemoryDataSource(NamedProperties connectionProperties, IDPIApplication application)
            : base(connectionProperties, application)
        {
        }

        /// <summary>
        /// Loads the device's configuration through the registry, fills the memory from its
        /// variables and requests the channel of the connection.
        /// </summary>
        public DiagnosticInfo Open()
        {
            LoadFDAConfiguration();
            if (DeviceDefinition == null)
            {
                return new DiagnosticInfo { StatusCode = StatusCode.Bad, AdditionalInfo = "No device of type code " + Identity.DeviceTypeCode + " in the device registry" };
            }
            Section variables = FDAConfiguration.GetSection("variableSection");
            foreach (VariableDefinition variable in variables.Children.OfType<VariableDefinition>())
            {
                _DataTypes[variable.Name] = variable.DataType ?? "String";
                _Values[variable.Name] = null;
                Store(variable.Name, variable.Value ?? string.Empty);
            }

            DiagnosticInfo diagnosticInfo;
            _Channel = ChannelFactory.GetChannel(new OperationContext(), ConnectionProperties, SOLRELIOApplication, out diagnosticInfo);
            if (_Channel != null)
            {
                _Channel.RequestChannel(this);
                _Channel.Connect(out diagnosticInfo);
            }
            return new DiagnosticInfo { StatusCode = StatusCode.Good };
        }

        public override StatusCode Read(OperationContext context, ItemCollection itemsToRead, out ItemValueResult[] values, out DiagnosticInfo[] diagnosticInfos)
        {
            values = new ItemValueResult[itemsToRead.Count];
            diagnosticInfos = new DiagnosticInfo[itemsToRead.Count];
            StatusCode status = StatusCode.Good;
            lock (_Values)
            {
                for (int i = 0; i < itemsToRead.Count; i++)
                {
                    string name = itemsToRead[i].Name;
                    bool known = _Values.ContainsKey(name);
                    StatusCode code = known ? StatusCode.Good : StatusCode.Bad;
                    values[i] = new ItemValueResult(name, code.Code) { Value = known ? _Values[name] : null };
                    diagnosticInfos[i] = new DiagnosticInfo { StatusCode = code };
                    status = known ? status : code;
                }
            }
            return status;
        }

        public override StatusCode Write(OperationContext context, ItemValueCollection itemsToWrite, ref ItemResult[] results, ref DiagnosticInfo[] diagnosticInfos)
        {
            results = new ItemResult[itemsToWrite.Count];
            diagnosticInfos = new DiagnosticInfo[itemsToWrite.Count];
            StatusCode status = StatusCode.Good;
            lock (_Values)
            {
                for (int i = 0; i < itemsToWrite.Count; i++)
                {
                    string name = itemsToWrite[i].Name;
                    StatusCode code = _Values.ContainsKey(name) && Store(name, itemsToWrite[i].Value) ? StatusCode.Good : StatusCode.Bad;
                    results[i] = new ItemResult(new Item(name), code.Code);
                    diagnosticInfos[i] = new DiagnosticInfo { StatusCode = code };
                    status = StatusCode.IsGood(code) ? status : code;
                }
            }
            return status;
        }

        /// <summary>
        /// Keeps the value in the item's data type; false when it doesn't convert.
        /// </summary>
        private bool Store(string name, object value)
        {
            object nativeValue;
            if (value == null || !SystemLanguageConvertor.ConvertValueToNativeType(_DataTypes[name], value, out nativeValue))
            {
                return false;
            }
            _Values[name] = nativeValue;
            return true;
        }
    }
}

/*
 * Parent element whose named children DeviceDefinition.GetDataSource looks up.
 */
using System;

namespace SOLRELIO.Common
{
    [Serializable]
    public class DataSourcesDefinition : SOLRELIO.Configuration.ElementDefinition
    {
        public DataSourcesDefinition()
        {

        }
    }
}

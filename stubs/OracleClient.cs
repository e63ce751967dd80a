// Stand-in for System.Data.OracleClient, which is not served for .NET: only what the screen calls.
// Nothing here opens an Oracle connection; the screen's SQL goes to the report service
// (IntexReptServBLClient), which takes the command's text.
using System.Collections.Generic;

namespace System.Data.OracleClient
{
    public enum OracleType
    {
        NVarChar
    }

    public class OracleConnection
    {
        public OracleCommand CreateCommand()
        {
            return new OracleCommand();
        }
    }

    public class OracleCommand
    {
        public string CommandText { get; set; } = "";

        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();
    }

    public class OracleParameterCollection : List<OracleParameter>
    {
        public OracleParameter Add(string parameterName, OracleType oracleType)
        {
            OracleParameter parameter = new OracleParameter(parameterName, oracleType);
            Add(parameter);
            return parameter;
        }
    }

    public class OracleParameter
    {
        public OracleParameter(string parameterName, OracleType oracleType)
        {
            ParameterName = parameterName;
            OracleType = oracleType;
        }

        public string ParameterName { get; }

        public OracleType OracleType { get; }

        public object Value { get; set; }
    }
}

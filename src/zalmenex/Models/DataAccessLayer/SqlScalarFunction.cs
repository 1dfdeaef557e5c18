/*
 * A scalar function that adds its return data type to what the function base loads, read lazily
 * through the base's function-info query and formatted from the reader row by
 * DAL.FormatDataTypeString.
 */
using System.Data.SqlClient;

namespace zalmenex.Models.DataAccessLayer
{
    public class SqlScalarFunction : MyFunctionBase
    {
        public SqlScalarFunction(string schemaName, string functionName, DAL Dal)
            : base(schemaName, functionName, Dal)
        {
        }

        public SqlScalarFunction(string schemaName, string functionName, DAL Dal, bool loadChildren)
            : base(schemaName, functionName, Dal, loadChildren)
        {
        }

        private string _returnDataType;
        public string ReturnDataType
        {
            get
            {
                // The field is set only in LoadFromReader, so this returns a value only after a
                // read reaches that method.
                if (_returnDataType == null)
                    ExecuteRead(QueueFunctionInfoRead);
                return _returnDataType;
            }
        }

        protected override void LoadFromReader(SqlDataReader reader)
        {
            base.LoadFromReader(reader);
            _returnDataType = DAL.FormatDataTypeString(reader);
            
        }
    }
}

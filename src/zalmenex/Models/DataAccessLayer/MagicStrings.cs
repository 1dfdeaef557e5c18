namespace zalmenex.Models.DataAccessLayer
{
    /// <summary>
    /// Parameter names, result column names and object type names shared by the models and the
    /// dialect's scripts.
    /// </summary>
    public static class MagicStrings
    {
        // parameters
        public const string SCHEMA = "@schema";
        public const string TABLE = "@table";
        public const string PROC = "@proc";
        public const string ONAME = "@oname";

        // result columns; NAME is also the function name parameter
        public const string NAME = "NAME";
        public const string DESCRIPTION = "DESCRIPTION";
        public const string TSQL_DEFINITION = "TSQL_DEFINITION";
        public const string CHECK_COLUMN_NAME = "CHECK_COLUMN_NAME";
        public const string IS_ENCRYPTED = "IS_ENCRYPTED";
        public const string IS_MS_SHIPPED = "IS_MS_SHIPPED";
        public const string IS_DISABLED = "IS_DISABLED";
        public const string IS_NULLABLE = "IS_NULLABLE";
        public const string PARAMETERMODE = "PARAMETER_MODE";

        // object types, as extended property levels and link anchors name them
        public const string TYPE_TABLE = "table";
        public const string TYPE_SCALAR_FUNCTION = "function";
        public const string TYPE_FOREIGN_KEY = "constraint";
        public const string TYPE_COLUMN = "column";
        public const string TYPE_INDEX = "index";
        public const string TYPE_PARAMETER = "parameter";
    }
}

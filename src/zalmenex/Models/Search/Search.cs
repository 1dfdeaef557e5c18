/*
 * Searches a database's tables, views, procedures and SQL functions, and keeps the hits in public
 * lists. The constructor stores the DAL and the parameters, then searches at once. QueueLoad
 * checks each SearchParams flag, and for each flag that is set it gets query text in the chosen
 * mode from the script provider. It builds the query's parameters and queues it on one
 * SqlCmdBatch, together with a Populate callback. PerformSearch runs the batch if anything was
 * queued. Each callback turns its reader into L1SearchItem rows for whole objects, or L2SearchItem
 * rows for things inside them.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using zalmenex.Utils;

namespace zalmenex.Models.Search
{
    public class Search
    {
        /// <summary>
        /// Set once in the constructor and read by every query and parameter builder.
        /// </summary>
        private SearchParams _searchParams;
        /// <summary>
        /// Supplies both the connection the batch runs on and the script provider that writes each
        /// query and the description property names.
        /// </summary>
        private readonly DataAccessLayer.DAL _dal;

        /// <summary>
        /// A result list stays null unless its flag was set and the batch ran its Populate
        /// callback. Each callback replaces its list with a new one.
        /// </summary>
        public List<L1SearchItem> TableNames;
        public List<L1SearchItem> TableDescriptions;

        public List<L2SearchItem> TableColumnNames;
        public List<L2SearchItem> TableColumnDescriptions;

        public List<L1SearchItem> ViewNames;
        public List<L1SearchItem> ViewDescriptions;

        /// <summary>
        /// View columns carry the "table_column" tag, the same as table columns.
        /// </summary>
        public List<L2SearchItem> ViewColumnNames;
        public List<L2SearchItem> ViewColumnDescriptions;

        public List<L1SearchItem> ProcedureNames;
        public List<L1SearchItem> ProcedureDescriptions;

        /// <summary>
        /// Procedure and function parameters both carry the "parameter" tag.
        /// </summary>
        public List<L2SearchItem> ProcedureParameterNames;
        public List<L2SearchItem> ProcedureParameterDescriptions;

        public List<L1SearchItem> SQLFunctionNames;
        public List<L1SearchItem> SQLFunctionDescriptions;

        public List<L2SearchItem> SQLFunctionParameterNames;
        public List<L2SearchItem> SQLFunctionParameterDescriptions;

        /// <summary>
        /// Function result columns carry the "table_column" tag.
        /// </summary>
        public List<L2SearchItem> SQLFunctionColumnNames;
        public List<L2SearchItem> SQLFunctionColumnDescriptions;

        /// <summary>
        /// Because the search runs here, database errors come out of the constructor, and the lists
        /// are already filled when it returns.
        /// </summary>
        public Search(DataAccessLayer.DAL dal, SearchParams searchParameters)
        {
            _dal = dal;
            _searchParams = searchParameters;
            PerformSearch();
        }

        public SearchParams SearchParameters { get { return _searchParams; } }

        /// <summary>
        /// Every queued query shares one command made from the DAL connection. With every flag off,
        /// CmdCount is 0, Execute is skipped and all result lists stay null.
        /// </summary>
        private void PerformSearch()
        {
            SqlCommand command = _dal.Connection.CreateCommand();
            SqlCmdBatch batch = new SqlCmdBatch(command);
            QueueLoad(batch);
            if (batch.CmdCount > 0)
            {
                batch.Execute();
            }
        }

        /// <summary>
        /// Queries are queued group by group: tables, views, procedures, then functions. Within a
        /// group come names, comments, child names and child comments. Because the method is
        /// virtual, a subclass can change which queries are queued.
        /// </summary>
        protected virtual void QueueLoad(SqlCmdBatch batch)
        {
            if (SearchParameters.ListTableNames) PerformTableNamesSearch(batch);
            if (SearchParameters.ListTableComments) PerformTableCommentsSearch(batch);
            if (SearchParameters.ListTableColumnNames) PerformTableColumnNamesSearch(batch);
            if (SearchParameters.ListTableColumnComments) PerformTableColumnCommentsSearch(batch);

            if (SearchParameters.ListViewNames) PerformViewNamesSearch(batch);
            if (SearchParameters.ListViewComments) PerformViewCommentsSearch(batch);
            if (SearchParameters.ListViewColumnNames) PerformViewColumnNamesSearch(batch);
            if (SearchParameters.ListViewColumnComments) PerformViewColumnCommentsSearch(batch);

            if (SearchParameters.ListProcedureNames) PerformProcedureNamesSearch(batch);
            if (SearchParameters.ListProcedureComments) PerformProcedureCommentsSearch(batch);
            if (SearchParameters.ListProcedureParameterNames) PerformProcedureParameterNamesSearch(batch);
            if (SearchParameters.ListProcedureParameterComments) PerformProcedureParameterCommentsSearch(batch);

            if (SearchParameters.ListSQLFunctionNames) PerformSQLFunctionNamesSearch(batch);
            if (SearchParameters.ListSQLFunctionComments) PerformSQLFunctionCommentsSearch(batch);
            if (SearchParameters.ListSQLFunctionParameterNames) PerformSQLFunctionParameterNamesSearch(batch);
            if (SearchParameters.ListSQLFunctionParameterComments) PerformSQLFunctionParameterCommentsSearch(batch);
            if (SearchParameters.ListSQLFunctionColumnNames) PerformSQLFunctionColumnNamesSearch(batch);
            if (SearchParameters.ListSQLFunctionColumnComments) PerformSQLFunctionColumnCommentsSearch(batch);
        }

        /// <summary>
        /// Keys must match exactly in lowercase. Anything else, including null, "" or "Contains",
        /// falls back to StartsWith, which is not the Contains default that SearchParams sets.
        /// </summary>
        public static SearchType GetSearchType(string searchTypeStr)
        {
            switch (searchTypeStr)
            {
                case "contains": return SearchType.Contains;
                case "startswith": return SearchType.StartsWith;
                case "endswith": return SearchType.EndsWith;
                case "exactmatch": return SearchType.ExactMatch;
                default: return SearchType.StartsWith;
            }
        }

        private void PerformTableNamesSearch(SqlCmdBatch batch)
        {
            // Name searches only bind the search value, while description searches also bind @names.
            batch.AddQuery(_dal.GetScriptProvider().GetTableNamesSearchQuery(_searchParams.Mode, batch), BuildParamsSearch(batch), PopulateTableNames);
        }

        /// <summary>
        /// A comment search binds through BuildParams, and its callback keeps the description
        /// column.
        /// </summary>
        private void PerformTableCommentsSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetTableCommentsSearchQuery(_searchParams.Mode, batch), BuildParams(batch), PopulateTableDescriptions);
        }

        /// <summary>
        /// A column-name hit is an L2 item, with the table as its parent and Description left null.
        /// </summary>
        private void PerformTableColumnNamesSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetTableColumnNamesSearchQuery(_searchParams.Mode, batch), BuildParamsSearch(batch), PopulateTableColumnNames);
        }

        private void PerformTableColumnCommentsSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetTableColumnCommentsSearchQuery(_searchParams.Mode, batch), BuildParams(batch), PopulateTableColumnDescriptions);
        }

        private void PerformViewNamesSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetViewNamesSearchQuery(_searchParams.Mode, batch), BuildParamsSearch(batch), PopulateViewNames);
        }

        private void PerformViewCommentsSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetViewCommentsSearchQuery(_searchParams.Mode, batch), BuildParams(batch), PopulateViewDescriptions);
        }

        /// <summary>
        /// View column hits go to ViewColumnNames, but they carry the "table_column" tag.
        /// </summary>
        private void PerformViewColumnNamesSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetViewColumnNamesSearchQuery(_searchParams.Mode, batch), BuildParamsSearch(batch), PopulateViewColumnNames);
        }

        private void PerformViewColumnCommentsSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetViewColumnCommentsSearchQuery(_searchParams.Mode, batch), BuildParams(batch), PopulateViewColumnDescriptions);
        }

        private void PerformProcedureNamesSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetProcedureNamesSearchQuery(_searchParams.Mode, batch), BuildParamsSearch(batch), PopulateProcedureNames);
        }

        private void PerformProcedureCommentsSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetProcedureCommentsSearchQuery(_searchParams.Mode, batch), BuildParams(batch), PopulateProcedureDescriptions);
        }

        /// <summary>
        /// Procedure parameter hits are L2 items whose parent is the procedure row from column 1.
        /// </summary>
        private void PerformProcedureParameterNamesSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetProcedureParameterNamesSearchQuery(_searchParams.Mode, batch), BuildParamsSearch(batch), PopulateProcedureParameterNames);
        }

        private void PerformProcedureParameterCommentsSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetProcedureParameterCommentsSearchQuery(_searchParams.Mode, batch), BuildParams(batch), PopulateProcedureParameterDescriptions);
        }

        private void PerformSQLFunctionNamesSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetSQLFunctionNamesSearchQuery(_searchParams.Mode, batch), BuildParamsSearch(batch), PopulateSQLFunctionNames);
        }

        private void PerformSQLFunctionCommentsSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetSQLFunctionCommentsSearchQuery(_searchParams.Mode, batch), BuildParams(batch), PopulateSQLFunctionDescriptions);
        }

        private void PerformSQLFunctionParameterNamesSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetSQLFunctionParameterNamesSearchQuery(_searchParams.Mode, batch), BuildParamsSearch(batch), PopulateSQLFunctionParameterNames);
        }

        private void PerformSQLFunctionParameterCommentsSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetSQLFunctionParameterCommentsSearchQuery(_searchParams.Mode, batch), BuildParams(batch), PopulateSQLFunctionParameterDescriptions);
        }

        /// <summary>
        /// Function result columns are queued separately from function parameters, with their own
        /// flag and result list.
        /// </summary>
        private void PerformSQLFunctionColumnNamesSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetSQLFunctionColumnNamesSearchQuery(_searchParams.Mode, batch), BuildParamsSearch(batch), PopulateSQLFunctionColumnNames);
        }

        private void PerformSQLFunctionColumnCommentsSearch(SqlCmdBatch batch)
        {
            batch.AddQuery(_dal.GetScriptProvider().GetSQLFunctionColumnCommentsSearchQuery(_searchParams.Mode, batch), BuildParams(batch), PopulateSQLFunctionColumnDescriptions);
        }

        /// <summary>
        /// Reads rows until the reader runs out: column 0 is the schema, 1 is the name and 2 is the
        /// description. Column 2 is read only when populateDescription is true, so name queries
        /// need not return it. For a row ("dbo", "Orders", NULL) with populateDescription true,
        /// Description becomes null. No rows gives an empty list, not null.
        /// </summary>
        private static List<L1SearchItem> PopulateL1SearchItems(IDataReader reader, string type, bool populateDescription)
        {
            List<L1SearchItem> searchResults = new List<L1SearchItem>();
            while (reader.Read())
            {
                searchResults.Add(new L1SearchItem
                {
                    Schema = reader.GetString(0),
                    Name = reader.GetString(1),
                    ObjectType = type,
                    Description = populateDescription && !reader.IsDBNull(2) ? reader.GetString(2) : null
                });
            }
            // The list is built anew on every call, so each callback replaces its field rather
            // than adding to it.
            return searchResults;
        }

        /// <summary>
        /// Same pattern as PopulateL1SearchItems, one column further on: 0 is the schema, 1 the
        /// parent name, 2 the name and 3 the optional description. A row ("dbo", "Orders", "Id",
        /// "Key") with populateDescription false still gives a null Description.
        /// </summary>
        private static List<L2SearchItem> PopulateL2SearchItems(IDataReader reader, string type, bool populateDescription)
        {
            List<L2SearchItem> searchResults = new List<L2SearchItem>();
            while (reader.Read())
            {
                searchResults.Add(new L2SearchItem
                {
                    Schema = reader.GetString(0),
                    ParentName = reader.GetString(1),
                    Name = reader.GetString(2),
                    ObjectType = type,
                    Description = populateDescription && !reader.IsDBNull(3) ? reader.GetString(3) : null
                });
            }
            return searchResults;
        }

        /// <summary>
        /// A null SearchString is bound as an empty string, so the parameter always has a value.
        /// Its name goes through the batch's prefix helper, and the script provider got the same
        /// batch when it wrote the query text.
        /// </summary>
        private SqlParameter[] BuildParamsSearch(SqlCmdBatch batch)
        {
            return new[] {
                new SqlParameter(batch.AddPrefixWithAt("Value"), _searchParams.SearchString ?? string.Empty)
            };
        }

        private SqlParameter[] BuildParams(SqlCmdBatch batch)
        {
            return new[] {
                new SqlParameter(batch.AddPrefixWithAt("Value"), _searchParams.SearchString ?? string.Empty),
                new SqlParameter(batch.AddPrefix("@names"), _dal.GetScriptProvider().GetDescriptionPropertyNames()),
            };
        }

        #region Population functions

        /// <summary>
        /// Each Populate method is the callback for one queued query. It fixes the ObjectType tag
        /// and whether descriptions are read: false for names, true for comments.
        /// </summary>
        private void PopulateTableNames(SqlDataReader reader)
        {
            TableNames = PopulateL1SearchItems(reader, "table", false);
        }

        private void PopulateTableDescriptions(SqlDataReader reader)
        {
            TableDescriptions = PopulateL1SearchItems(reader, "table", true);
        }

        private void PopulateTableColumnNames(SqlDataReader reader)
        {
            TableColumnNames = PopulateL2SearchItems(reader, "table_column", false);
        }

        private void PopulateTableColumnDescriptions(SqlDataReader reader)
        {
            TableColumnDescriptions = PopulateL2SearchItems(reader, "table_column", true);
        }

        private void PopulateViewNames(SqlDataReader reader)
        {
            ViewNames = PopulateL1SearchItems(reader, "view", false);
        }

        private void PopulateViewDescriptions(SqlDataReader reader)
        {
            ViewDescriptions = PopulateL1SearchItems(reader, "view", true);
        }

        /// <summary>
        /// Uses the "table_column" tag, so view column hits carry the same ObjectType as table
        /// column hits.
        /// </summary>
        private void PopulateViewColumnNames(SqlDataReader reader)
        {
            ViewColumnNames = PopulateL2SearchItems(reader, "table_column", false);
        }

        private void PopulateViewColumnDescriptions(SqlDataReader reader)
        {
            ViewColumnDescriptions = PopulateL2SearchItems(reader, "table_column", true);
        }

        private void PopulateProcedureNames(SqlDataReader reader)
        {
            ProcedureNames = PopulateL1SearchItems(reader, "procedure", false);
        }

        private void PopulateProcedureDescriptions(SqlDataReader reader)
        {
            ProcedureDescriptions = PopulateL1SearchItems(reader, "procedure", true);
        }

        /// <summary>
        /// Uses the "parameter" tag, the same one the function parameter callbacks use.
        /// </summary>
        private void PopulateProcedureParameterNames(SqlDataReader reader)
        {
            ProcedureParameterNames = PopulateL2SearchItems(reader, "parameter", false);
        }

        private void PopulateProcedureParameterDescriptions(SqlDataReader reader)
        {
            ProcedureParameterDescriptions = PopulateL2SearchItems(reader, "parameter", true);
        }

        /// <summary>
        /// Function hits carry the "sql_function" tag.
        /// </summary>
        private void PopulateSQLFunctionNames(SqlDataReader reader)
        {
            SQLFunctionNames = PopulateL1SearchItems(reader, "sql_function", false);
        }

        private void PopulateSQLFunctionDescriptions(SqlDataReader reader)
        {
            SQLFunctionDescriptions = PopulateL1SearchItems(reader, "sql_function", true);
        }

        private void PopulateSQLFunctionParameterNames(SqlDataReader reader)
        {
            SQLFunctionParameterNames = PopulateL2SearchItems(reader, "parameter", false);
        }

        private void PopulateSQLFunctionParameterDescriptions(SqlDataReader reader)
        {
            SQLFunctionParameterDescriptions = PopulateL2SearchItems(reader, "parameter", true);
        }

        /// <summary>
        /// Tagged "table_column" like table and view columns, but kept in its own list.
        /// </summary>
        private void PopulateSQLFunctionColumnNames(SqlDataReader reader)
        {
            SQLFunctionColumnNames = PopulateL2SearchItems(reader, "table_column", false);
        }

        private void PopulateSQLFunctionColumnDescriptions(SqlDataReader reader)
        {
            SQLFunctionColumnDescriptions = PopulateL2SearchItems(reader, "table_column", true);
        }
        #endregion

    }
}

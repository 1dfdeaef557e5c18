/*
 * Represents a table-valued function, adding its result columns and its description to what the
 * function base loads. QueueLoad appends the columns query after the base queries in the same
 * batch. Columns runs that query on its own when the columns are not yet loaded. The description
 * comes from a query specific to table functions.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using zalmenex.Utils;
namespace zalmenex.Models.DataAccessLayer
{
    public class SqlTableValuedFunction : MyFunctionBase
    {
        public SqlTableValuedFunction(string schemaName, string functionName, DAL Dal)
            : base(schemaName, functionName, Dal)
        {
        }

        public SqlTableValuedFunction(string schemaName, string functionName, DAL Dal, bool loadChildren)
            : base(schemaName, functionName, Dal, loadChildren)
        {
        }

        protected override void QueueLoad(SqlCmdBatch batch)
        {
            base.QueueLoad(batch);
            QueueColumnsRead(batch);
        }

        /// <summary>
        /// Supplies the description query for table-valued functions in place of the base version.
        /// </summary>
        protected override void QueueDescriptionRead(SqlCmdBatch batch)
        {
            string sql = this.Dal.GetScriptProvider().GetTableFunctionDescriptionQuery(batch);
            batch.AddQuery(sql, new[] {
                    new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@schema"), SchemaName),
                    new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@function"), Name),
                    new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@connection"), Dal.GetScriptProvider().GetExtendedPropertyName()) },
                    OnParameterDescriptionRead);
        }

        private void QueueColumnsRead(SqlCmdBatch batch)
        {
            string sql = this.Dal.GetScriptProvider().GetTableFunctionColumnsQuery(batch);
            batch.AddQuery(sql, new[] {
                    new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@schema"), SchemaName),
                    new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@function"), Name),
                    new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@connection"), Dal.GetScriptProvider().GetExtendedPropertyName()) },
                    OnColumnsRead);
        }

        private List<Column> _columns;
        public List<Column> Columns
        {
            get
            {
                if (_columns == null)
                    ExecuteRead(QueueColumnsRead);
                return _columns;
            }
        }

        private void OnParameterDescriptionRead(SqlDataReader reader)
        {
            // Only the first column of the first row is used. If there is no row, _description
            // stays null and the next Description access runs the query again.
            if (reader.Read())
                _description = reader.GetString(0);
        }

        private void OnColumnsRead(SqlDataReader reader)
        {
            // An empty result still leaves a non-null list, so Columns does not query again.
            _columns = new List<Column>();
            while (reader.Read())
                _columns.Add(new Column(this, reader));
        }
    }
}

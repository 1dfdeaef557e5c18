/*
 * Represents a database view whose columns, definition and description are loaded through SQL
 * batches. A full load adds the column and definition queries after the base queries (foreign
 * keys, dependencies, description, indexes), so a single batch fetches everything. The Columns
 * property and the inherited lazy properties each issue their own query only while their field is
 * still null. The read callbacks store their results in the fields those properties check.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using zalmenex.Utils;
using zalmenex.ViewModels;

namespace zalmenex.Models.DataAccessLayer
{
    public class MyView : MyTableViewBase
    {
        private List<Column> _columns;       

        public MyView(string schemaName, string viewName, DAL dal)
            : base(schemaName, viewName, dal)
        {

        }

        public MyView(string schemaName, string viewName, DAL dal, bool loadChildren)
            : base(schemaName, viewName, dal, loadChildren)
        {

        }

        #region Overrides

        public override string GetTypeName()
        {
            return "View";
        }

        #region Queueing
        protected override void QueueLoad(SqlCmdBatch batch)
        {
            base.QueueLoad(batch);
            QueueColumnsRead(batch);
            QueueObjectDefinitionRead(batch);
        }


        /// <summary>
        /// Replaces the base version, which throws, with a description query specific to views.
        /// </summary>
        protected override void QueueDescriptionRead(SqlCmdBatch batch)
        {
            string sql = this.Dal.GetScriptProvider().GetViewDescriptionQuery(batch);
            batch.AddQuery(sql, new[] {
                    new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@schema"), SchemaName),
                    new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@view"), Name),
                    new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@connection"), Dal.GetScriptProvider().GetExtendedPropertyName()) },
                    OnViewDescriptionRead);
                
        }

        private void QueueColumnsRead(SqlCmdBatch batch)
        {
            string sql = this.Dal.GetScriptProvider().GetViewColumns(batch);
            batch.AddQuery(sql, new[] {
                    new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@schema"), SchemaName),
                    new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@view"), Name),
                    new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@connection"), Dal.GetScriptProvider().GetExtendedPropertyName()) },
                    OnColumnsRead);
        }
        #endregion

        #endregion
        #region Properties
        public List<Column> Columns
        {
            get
            {
                if (_columns == null)
                    ExecuteRead(QueueColumnsRead);
                return _columns;
            }
        }
        #endregion
        #region Event Handlers
        private void OnViewDescriptionRead(SqlDataReader reader)
        {
            // Only the first column of the first row is used. With no row, _description stays null
            // and Description queries again on the next access.
            if (reader.Read())
                _description = reader.GetString(0);
        }

        private void OnColumnsRead(SqlDataReader reader)
        {
            // One Column is built per row; with no rows the list is empty but not null, so Columns
            // will not reload.
            _columns = new List<Column>();
            while (reader.Read())
                _columns.Add(new Column(this, reader));
        }
        #endregion
    }
}

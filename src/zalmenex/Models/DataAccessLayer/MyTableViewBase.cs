/*
 * Shared base for tables and views that adds index loading to the object load. QueueLoad appends
 * the index query after the base queries so that all of them run in one batch. When nothing has
 * been loaded yet, the Indexes property runs the same query in a batch of its own. Rows arrive in
 * OnIndexesRead, which builds one MyIndex per row.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using zalmenex.Utils;
using zalmenex.ViewModels;
using zalmenex.Models.DataAccessLayer;
using System.Web;

namespace zalmenex.Models.DataAccessLayer
{
    public abstract class MyTableViewBase : SsL1Object
    {
        protected MyTableViewBase(string schemaName, string name, DAL dal)
            : base(schemaName, name, dal)
        {
  
        }

        protected MyTableViewBase(string schemaName, string name, DAL dal, bool loadChildren)
            : base(schemaName, name, dal, loadChildren)
        {

        }

        #region Queuing
        protected override void QueueLoad(SqlCmdBatch batch)
        {
            base.QueueLoad(batch);
            QueueIndexes(batch);
        }
        private void QueueIndexes(SqlCmdBatch batch)
        {
            var sql = this.Dal.GetScriptProvider().GetIndexesQuery(batch);
            // Parameter names pass through AddPrefix with this batch, as in every query queued by
            // these classes.
            batch.AddQuery(sql, new[] {
                                new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@schema"), SchemaName),
                                new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@object"), Name),
                                new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@connection"), Dal.GetScriptProvider().GetExtendedPropertyName()) },
                                OnIndexesRead);
        }

        #endregion
        #region Properties

        #region Indexes

        private List<MyIndex> _indexes;
        public List<MyIndex> Indexes
        {
            get
            {
                if (_indexes == null)
                    this.ExecuteRead(QueueIndexes);
                return _indexes;
            }
        }
        #endregion
        #endregion

        private void OnIndexesRead(SqlDataReader reader)
        {
            // A result with no rows leaves an empty, non-null list, so Indexes does not query
            // again.
            _indexes = new List<MyIndex>();
            while (reader.Read())
                _indexes.Add(new MyIndex(this, reader));
        }

    }
}

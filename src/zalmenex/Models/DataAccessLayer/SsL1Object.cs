/*
 * Base for schema-level objects (MyTableViewBase and MyView derive from it) that load their
 * metadata through batched SQL queries. Each piece of metadata (referencing objects, dependencies,
 * description, definition) has a Queue method that adds a parameterized query with a callback to a
 * SqlCmdBatch. With loadChildren set, the object queues every piece through the virtual QueueLoad
 * and runs them in one batch. Otherwise each property runs its own one-query batch while its field
 * is still null. The callbacks fill the fields, which the properties then return.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using zalmenex.Utils;
using AppContext = zalmenex.Utils.AppContext;
using System;
using System.Diagnostics;
using System.Text;
using zalmenex.ViewModels;

namespace zalmenex.Models.DataAccessLayer
{
    public abstract class SsL1Object : SsDbObject
    {
        #region Fields

        public readonly string SchemaName;
        private readonly DAL _dal;
        /// <summary>
        /// Milliseconds taken by the full load; it stays at zero when the object is built without
        /// loadChildren.
        /// </summary>
        public long LoadTime;
      
        private List<DependencyRecord> _dependsOnObjects;
        protected string _description;
        protected string _objectDefinition;
        private List<DependencyRecord> _referencedByIObjects;

        
        #endregion
        #region Constructors
        protected SsL1Object(string schemaName, string name, DAL dal)
        {
            _dal = dal;
            SchemaName = schemaName;
            Name = name;
        }
        protected SsL1Object(string schemaName, string name, DAL dal, bool loadChildren)
            : this(schemaName, name, dal)
        {
            // QueueLoad is virtual and is called here, so overrides run before the derived
            // constructor's body and can rely only on what this constructor has set.
            if (loadChildren)
                this.LoadFromDB();
        }

        #endregion

        #region Properties

        public DAL Dal { get { return _dal; } }

        public string TsqlDefinition
        {
            get
            {
                // An empty definition comes back as "" rather than null, so it is cached and not
                // queried again.
                if (_objectDefinition == null)
                    ExecuteRead(QueueObjectDefinitionRead);
                return _objectDefinition;
            }
        }

        public string Description
        {
            get
            {
                // If the description callback stores nothing, the field stays null and every
                // access queries again.
                if (_description == null)
                    ExecuteRead(QueueDescriptionRead);
                return _description;
            }
        }

        public List<DependencyRecord> DependsOnObjects
        {
            get
            {
                if (_dependsOnObjects == null)
                    ExecuteRead(QueueDependsOnObjects);
                return _dependsOnObjects;
            }
        }

        public List<DependencyRecord> ReferencedByObjects
        {
            get
            {
                // This list comes from the referenced-by query, whose parameter is named @table
                // even for objects that are not tables.
                if (_referencedByIObjects == null)
                    ExecuteRead(QueueSearchFK);
                return _referencedByIObjects;
            }
        }

        #endregion

        #region Loading

        protected delegate void DBReadOperation(SqlCmdBatch batch);
        /// <summary>
        /// A fresh command is created on the DAL's connection for each call, so every lazy load
        /// runs as its own batch.
        /// </summary>
        protected void ExecuteRead(DBReadOperation op)
        {
            SqlCmdBatch batch = new SqlCmdBatch(Dal.Connection.CreateCommand());
            op.Invoke(batch);
            batch.Execute();
        }

        /// <summary>
        /// Loads the object definition from the database
        /// </summary>
        private void LoadFromDB()
        {
            Stopwatch s = new Stopwatch();
            s.Start();
            SqlCommand cmd = Dal.Connection.CreateCommand();
            SqlCmdBatch batch = new SqlCmdBatch(cmd);

            // Subclasses extend QueueLoad, so the batch holds their queries as well and Execute
            // runs them all together.
            QueueLoad(batch);
            batch.Execute();
  
            s.Stop();
            LoadTime = s.ElapsedMilliseconds;

          
        }

        protected virtual void QueueLoad(SqlCmdBatch batch)
        {
            QueueSearchFK(batch);
            QueueDependsOnObjects(batch);
            QueueDescriptionRead(batch);
        }

        private void QueueSearchFK(SqlCmdBatch batch)
        {
            // retrieve all FK's
            string sql = this.Dal.GetScriptProvider().GetReferencedByObjectsQuery(batch);
            batch.AddQuery(sql, new[] {
                new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@schema"), SchemaName),
                new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@table"), Name) },
                OnSearchFKRead);
        }

        private void QueueDependsOnObjects(SqlCmdBatch batch)
        {
            string sql = this.Dal.GetScriptProvider().GetDependsOnObjectsQuery(batch);
            batch.AddQuery(sql, new[] {
                new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@schema"), SchemaName),
                new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@object"), Name) },
                OnDependsOnObjectsRead);
        }

        protected void QueueObjectDefinitionRead(SqlCmdBatch batch)
        {
            // The name is bracketed together with its schema: schema dbo and name Orders give
            // "[dbo].[Orders]".
            string dbName = "[" + SchemaName + "].[" + Name + "]";
            string sql = Dal.GetScriptProvider().GetObjectDefinitionQuery(batch);

            batch.AddQuery(sql, new[] { new SqlParameter(SqlCmdBatchExtenstions.AddPrefix(batch, "@name"), dbName) }, OnObjectDefinitionRead);
        }

        /// <summary>
        /// This throws unless a subclass overrides it, so Description and a full load both need a
        /// subclass that supplies its own description query.
        /// </summary>
        protected virtual void QueueDescriptionRead(SqlCmdBatch batch)
        {
            throw new Exception("QueueDescriptionRead not implemented.");
        }
         
        #region Read Callbacks

        private void OnSearchFKRead(SqlDataReader reader)
        {
            _referencedByIObjects = new List<DependencyRecord>();
            while (reader.Read())
                _referencedByIObjects.Add(new DependencyRecord(reader));
        }

        private void OnDependsOnObjectsRead(SqlDataReader reader)
        {
            _dependsOnObjects = new List<DependencyRecord>();
            while (reader.Read())
                _dependsOnObjects.Add(new DependencyRecord(reader));
        }

        private void OnObjectDefinitionRead(SqlDataReader reader)
        {
            StringBuilder sb = new StringBuilder();
            // The definition may arrive in several rows, which are concatenated in order; zero
            // rows give an empty string.
            while (reader.Read())
                sb.Append(reader.GetString(0));
            _objectDefinition = sb.ToString();
        }

        #endregion
        #endregion

        protected override string GetFormattedDescription()
        {
            var ds = Dal.GetScriptProvider();
            string editLink = string.Empty;
            if (AppContext.RenderMode != "xhtml")
                editLink = LinkBuilder.CreateEditPropertyLink(ds.GetExtendedPropertyName(), ds.GetSchemaType(), this.SchemaName, GetTypeName(), Name, null, null);
            // Reading Description here may run a description query.
            return editLink + Formatter.ParseComment(Description);
        }


      
    }
}

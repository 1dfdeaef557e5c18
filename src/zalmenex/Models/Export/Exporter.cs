/*
 * Turns an ExportJob into the SMO objects to export. The constructor connects through the DAL's
 * SMO connection and prefetches each object type the job selects any of, so later queries read
 * loaded collections. Each GetSelected* method either takes all non-system objects of a type or
 * joins the SMO collection with the job's schema and name records, and tables can be ordered by
 * foreign key depth. The Include* properties expose the job's feature flags, and
 * GetSelectedExtendedProperties filters an object's extended properties by the names the user
 * chose.
 */
using System.Linq;
using System.Collections.Generic;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using zalmenex.Models.DataAccessLayer;
namespace zalmenex.Models.Export
{
    /// <summary>
    /// Collects the database objects selected for an export.
    /// This handler uses SMO directly for the job.
    /// </summary>
    public class Exporter
    {
        public readonly ExportJob Config;

        /// <summary>
        /// Set once in the constructor: true when extended properties are included and the job
        /// names as many properties as the database has, which lets GetSelectedExtendedProperties
        /// skip the name join.
        /// </summary>
        protected readonly bool _includeAllExtendedProperties;
        internal readonly zalmenex.Models.DataAccessLayer.DAL DataAccess;
        private readonly Microsoft.SqlServer.Management.Smo.Database _smoDatabase;
        private readonly Microsoft.SqlServer.Management.Smo.Server _smoServer;

        /// <summary>
        /// Opens the SMO server and database and prefetches the object types selected for the export.
        /// </summary>
        /// <param name="config">Export settings chosen by the user</param>
        /// <param name="dal">Data access layer that provides the SMO connection</param>
        public Exporter(ExportJob config, zalmenex.Models.DataAccessLayer.DAL dal)
        {
            DataAccess = dal;
            Config = config;
            // Config must be assigned first because IncludeExtendedProperties reads it. Example:
            // the database has 3 property names and the include flag is on; selecting 3 names
            // gives true, selecting 2 gives false.
            _includeAllExtendedProperties = IncludeExtendedProperties && config.ExtendedProperties.Count == dal.GetExtendedPropertyNames().Count;
            _smoServer = new Microsoft.SqlServer.Management.Smo.Server(DataAccess.SmoConnection);
            Microsoft.SqlServer.Management.Smo.ScriptingOptions options = new Microsoft.SqlServer.Management.Smo.ScriptingOptions();
            // The options tell PrefetchObjects which child parts to load in bulk: extended
            // properties when any name is selected, foreign keys when the job includes them.
            options.ExtendedProperties = Config.ExtendedProperties.Count > 0;
            options.DriForeignKeys = Config.Includes.ForeignKeys;
            options.SchemaQualifyForeignKeysReferences = true;
            // Looks the database up by the name the SMO connection carries.
            _smoDatabase = _smoServer.Databases[DataAccess.SmoConnection.DatabaseName];
            // A type is prefetched only when some object of it could be exported, so unselected
            // types are not loaded up front.
            if (Config.SelectAnyTables)
            {
                _smoDatabase.PrefetchObjects(typeof(Microsoft.SqlServer.Management.Smo.Table), options);
            }
            if (Config.SelectAnyViews)
            {
                _smoDatabase.PrefetchObjects(typeof(Microsoft.SqlServer.Management.Smo.View), options);
            }
            if (Config.SelectAnyStoredProcedures)
            {
                _smoDatabase.PrefetchObjects(typeof(Microsoft.SqlServer.Management.Smo.StoredProcedure), options);
            }
            if (Config.SelectAnyFunctions)
            {
                _smoDatabase.PrefetchObjects(typeof(Microsoft.SqlServer.Management.Smo.UserDefinedFunction), options);
            }
        }
        /// <summary>
        /// Gets the SMO Database representing the live database.
        /// </summary>
        public Database SmoDatabase
        {
            get { return _smoDatabase; }
        }

        public Server SmoServer
        {
            get { return _smoServer; }
        }
        /// <summary>
        /// Static and independent of the job: returns the database name of the current session
        /// connection.
        /// </summary>
        public static string GetExportFilePrefix()
        {
            return zalmenex.Utils.AppContext.SessionConnection.Database;
        }

        public bool IncludeAllExtendedProperties
        {
            get { return _includeAllExtendedProperties; }
        }
        public bool IncludeExtendedProperties
        {
            // False when the feature is switched off or when no property name is selected.
            get { return Config.Includes.ExtendedProperties && Config.ExtendedProperties.Count > 0; }
        }
        public bool IncludeIndexes
        {
            get { return Config.Includes.Indexes; }
        }
        public bool IncludeForeignKeys
        {
            get { return Config.Includes.ForeignKeys; }
        }
        public bool IncludeCode
        {
            get { return Config.Includes.Code; }
        }
        public bool IncludeCheckConstraints
        {
            get { return Config.Includes.CheckConstraints; }
        }
        public bool IncludeTriggers
        {
            get { return Config.Includes.Triggers; }
        }
        /// <summary>
        /// Gets the tables selected in the export job.
        /// </summary>
        private IEnumerable<ExportRecord> GetSelectedExportTables()
        {
            return Config.Objects.Tables;
        }
        /// <summary>
        /// Gets the views selected in the export job.
        /// </summary>
        private IEnumerable<ExportRecord> GetSelectedExportViews()
        {
            return Config.Objects.Views;
        }
        /// <summary>
        /// Gets the stored procedures selected in the export job.
        /// </summary>
        private IEnumerable<ExportRecord> GetSelectedExportStoredProcedures()
        {
            return Config.Objects.StoredProcedures;
        }
        /// <summary>
        /// Gets the user defined functions selected in the export job.
        /// </summary>
        private IEnumerable<ExportRecord> GetSelectedExportFunctions()
        {
            return Config.Objects.Functions;
        }
        /// <summary>
        /// Recursive function to calculate the maximum FK depth.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static int GetFKDepth(Microsoft.SqlServer.Management.Smo.Table t)
        {
            // Starts an empty visiting set so each call measures depth from this table alone.
            return GetFKDepth(t, new HashSet<Microsoft.SqlServer.Management.Smo.Table>());
        }
        /// <summary>
        /// Depth is 0 for a table with no foreign keys to other tables, otherwise one more than the
        /// deepest referenced table. Example: A references B and B references C, so C is 0, B is 1
        /// and A is 2.
        /// </summary>
        private static int GetFKDepth(Microsoft.SqlServer.Management.Smo.Table t, HashSet<Microsoft.SqlServer.Management.Smo.Table> visiting)
        {
            Microsoft.SqlServer.Management.Smo.TableCollection tables = t.Parent.Tables;
            int maxDepth = -1;
            // visiting holds the tables on the current recursion path, from the starting table
            // down to t.
            visiting.Add(t);
            foreach (Microsoft.SqlServer.Management.Smo.ForeignKey foreignKey in t.ForeignKeys)
            {
                // Self-references are ignored, so a table pointing only at itself keeps depth 0.
                if (foreignKey.ReferencedTableSchema != t.Schema || foreignKey.ReferencedTable != t.Name)
                {
                    // The referenced table is looked up by name and schema in the same database's
                    // table collection.
                    Microsoft.SqlServer.Management.Smo.Table referenced = tables[foreignKey.ReferencedTable, foreignKey.ReferencedTableSchema];
                    // A table already on the current path is skipped, which ends cycles; for A and
                    // B referencing each other, starting from A gives B 0 and A 1.
                    if (visiting.Contains(referenced))
                    {
                        continue;
                    }
                    int depth = GetFKDepth(referenced, visiting);
                    if (depth > maxDepth)
                    {
                        maxDepth = depth;
                    }
                }
            }
            // Removing t on the way back lets other branches reach the same table, so a shared
            // parent counts on every path.
            visiting.Remove(t);
            return maxDepth + 1;
        }
        /// <summary>
        /// Formats an SMO DataType object to a readable string
        /// </summary>
        /// <param name="dt">SMO DataType object</param>
        /// <returns>string in the format [varchar(20)]</returns>
        public static string FormatDataTypeString(Microsoft.SqlServer.Management.Smo.DataType dt)
        {
            // Delegates formatting to the DAL with the type's name, maximum length, precision and
            // scale.
            return DAL.FormatDataTypeString(dt.Name, dt.MaximumLength, dt.NumericPrecision, dt.NumericScale);
        }
        /// <summary>
        /// Gets extended properties selected by the user for inclusion in the export.
        /// </summary>
        /// <param name="epc">Extended properties of an SMO object</param>
        /// <returns></returns>
        public IEnumerable<ExtendedProperty> GetSelectedExtendedProperties(ExtendedPropertyCollection epc)
        {
            if (!IncludeExtendedProperties)
            {
                // Returns an empty list rather than null, so callers can always enumerate the
                // result.
                return new List<ExtendedProperty>(0);
            }
            if (_includeAllExtendedProperties)
            {
                // The object's properties are returned unfiltered when the job names as many
                // properties as the database has.
                return epc.Cast<ExtendedProperty>();
            }
            List<string> selectedNames = Config.ExtendedProperties;
            // The join keeps the object's property order and drops selected names the object
            // lacks; a name listed twice in the job yields that property twice.
            return epc.Cast<ExtendedProperty>().Join(selectedNames, p => p.Name, n => n, (p, n) => p);
        }

        /// <summary>
        /// Gets the selected tables, ordered by foreign key depth when requested.
        /// </summary>
        public IEnumerable<Microsoft.SqlServer.Management.Smo.Table> GetSelectedTables()
        {
            IEnumerable<ExportRecord> selectedRecords = this.GetSelectedExportTables();
            IEnumerable<Microsoft.SqlServer.Management.Smo.Table> tables;
            // The all path skips system tables; the join path keeps only tables matching a record
            // by schema and name, and records with no matching table are dropped.
            if (Config.SelectAllTables)
            {
                tables = _smoDatabase.Tables.Cast<Table>().Where(t => !t.IsSystemObject);
            }
            else
            {
                // Results follow the SMO collection order; a record listed twice returns its table
                // twice.
                tables = _smoDatabase.Tables.Cast<Table>().Join(selectedRecords,
                    t => new QualifiedName<string, string>(t.Schema, t.Name),
                    r => new QualifiedName<string, string>(r.Schema, r.Name),
                    (t, r) => t);
            }
            // GetFKDepth is the primary key, with schema and name breaking ties; Ascending puts
            // tables without outgoing foreign keys first, and DontCare keeps the collection or
            // join order.
            if (Config.FKSortOrder == SortOrder.Ascending)
            {
                tables = tables.OrderBy(t => GetFKDepth(t)).ThenBy(t => t.Schema).ThenBy(t => t.Name);
            }
            if (Config.FKSortOrder == SortOrder.Descending)
            {
                tables = tables.OrderByDescending(t => GetFKDepth(t)).ThenBy(t => t.Schema).ThenBy(t => t.Name);
            }
            // The query is deferred, so each enumeration re-reads the SMO collection and
            // recomputes depths.
            return tables;
        }

        /// <summary>
        /// Gets the selected views.
        /// </summary>
        public IEnumerable<Microsoft.SqlServer.Management.Smo.View> GetSelectedViews()
        {
            IEnumerable<ExportRecord> selectedRecords = this.GetSelectedExportViews();
            IEnumerable<Microsoft.SqlServer.Management.Smo.View> views;
            // Same rules as tables: all non-system views, or the views matched to the job's
            // records by schema and name, with no sorting.
            if (Config.SelectAllViews)
            {
                views = _smoDatabase.Views.Cast<View>().Where(v => !v.IsSystemObject);
            }
            else
            {
                views = _smoDatabase.Views.Cast<View>().Join(selectedRecords,
                    v => new QualifiedName<string, string>(v.Schema, v.Name),
                    r => new QualifiedName<string, string>(r.Schema, r.Name),
                    (v, r) => v);
            }
            return views;
        }

        /// <summary>
        /// Gets the selected stored procedures.
        /// </summary>
        public IEnumerable<Microsoft.SqlServer.Management.Smo.StoredProcedure> GetSelectedStoredProcedures()
        {
            IEnumerable<Microsoft.SqlServer.Management.Smo.StoredProcedure> procedures;
            // The job's records are read only when procedures are listed explicitly.
            if (Config.SelectAllStoredProcedures)
            {
                procedures = _smoDatabase.StoredProcedures.Cast<StoredProcedure>().Where(p => !p.IsSystemObject);
            }
            else
            {
                IEnumerable<ExportRecord> selectedRecords = this.GetSelectedExportStoredProcedures();
                procedures = _smoDatabase.StoredProcedures.Cast<StoredProcedure>().Join(selectedRecords,
                    p => new QualifiedName<string, string>(p.Schema, p.Name),
                    r => new QualifiedName<string, string>(r.Schema, r.Name),
                    (p, r) => p);
            }
            return procedures;
        }
        /// <summary>
        /// Gets the selected user defined functions.
        /// </summary>
        public IEnumerable<Microsoft.SqlServer.Management.Smo.UserDefinedFunction> GetSelectedFunctions()
        {
            IEnumerable<Microsoft.SqlServer.Management.Smo.UserDefinedFunction> functions;
            // Same selection rules as the other types; functions are returned unsorted.
            if (Config.SelectAllFunctions)
            {
                functions = _smoDatabase.UserDefinedFunctions.Cast<UserDefinedFunction>().Where(f => !f.IsSystemObject);
            }
            else
            {
                IEnumerable<ExportRecord> selectedRecords = this.GetSelectedExportFunctions();
                functions = _smoDatabase.UserDefinedFunctions.Cast<UserDefinedFunction>().Join(selectedRecords,
                    f => new QualifiedName<string, string>(f.Schema, f.Name),
                    r => new QualifiedName<string, string>(r.Schema, r.Name),
                    (f, r) => f);
            }
            return functions;
        }
    }
}

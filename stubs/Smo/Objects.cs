// Stand-in for SMO's object model (Microsoft.SqlServer.Management.Smo): only the classes and
// members the project calls, filled from PostgreSQL's catalog by Catalog.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>A read-only list of SMO objects, enumerable as the project's casts expect.</summary>
    public class SmoCollection<T> : IEnumerable
    {
        protected readonly List<T> Items = new List<T>();

        internal void Add(T item) { Items.Add(item); }

        public int Count { get { return Items.Count; } }

        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    public abstract class NamedSmoObject
    {
        public string Name { get; internal set; }
    }

    /// <summary>An object that can carry extended properties.</summary>
    public abstract class ExtendedPropertiesObject : NamedSmoObject
    {
        internal readonly ExtendedPropertyCollection Properties = new ExtendedPropertyCollection();

        public ExtendedPropertyCollection ExtendedProperties { get { return Properties; } }
    }

    public abstract class ScriptSchemaObjectBase : ExtendedPropertiesObject
    {
        internal string Definition;

        public string Schema { get; internal set; }

        public bool IsSystemObject { get; internal set; }


        /// <summary>The object's creation script, a line each.</summary>
        public StringCollection Script()
        {
            var lines = new StringCollection();
            // Unlike SMO, whose Script() generates the object's script and returns it as whole
            // batches, this stub only splits the stored definition at line breaks, turning CRLF
            // into LF first so that no line keeps a trailing CR; a null definition gives one empty
            // string.
            lines.AddRange((Definition ?? string.Empty).Replace("\r\n", "\n").Split('\n'));
            return lines;
        }
    }

    public class ExtendedProperty : NamedSmoObject
    {
        public object Value { get; internal set; }
    }

    public class ExtendedPropertyCollection : SmoCollection<ExtendedProperty>
    {
        /// <summary>PostgreSQL keeps one comment an object; it is shown as MS_Description.</summary>
        internal void SetComment(string comment)
        {
            if (comment != null)
                Add(new ExtendedProperty { Name = "MS_Description", Value = comment });
        }
    }

    public class ScriptingOptions
    {
        public bool ExtendedProperties { get; set; }
        public bool DriForeignKeys { get; set; }
        public bool SchemaQualifyForeignKeysReferences { get; set; }
    }

    public class DataType
    {
        public string Name { get; internal set; }
        public int MaximumLength { get; internal set; }
        public int NumericPrecision { get; internal set; }
        public int NumericScale { get; internal set; }
    }

    public class Column : ExtendedPropertiesObject
    {
        internal string DeclaredType;
        public DataType DataType { get; internal set; }
        public bool Nullable { get; internal set; }
        public bool Computed { get; internal set; }
        public string ComputedText { get; internal set; }
    }

    public class ColumnCollection : SmoCollection<Column> { }

    public enum ForeignKeyAction { NoAction, Cascade, SetNull, SetDefault }

    public class ForeignKeyColumn : NamedSmoObject
    {
        public string ReferencedColumn { get; internal set; }
    }

    public class ForeignKey : ExtendedPropertiesObject
    {
        internal readonly SmoCollection<ForeignKeyColumn> ColumnList = new SmoCollection<ForeignKeyColumn>();
        public string ReferencedTable { get; internal set; }
        public string ReferencedTableSchema { get; internal set; }
        public ForeignKeyAction DeleteAction { get; internal set; }
        public bool IsEnabled { get; internal set; }
        public SmoCollection<ForeignKeyColumn> Columns { get { return ColumnList; } }
    }

    public class IndexedColumn : NamedSmoObject
    {
        public bool IsComputed { get; internal set; }
    }

    public class Index : ExtendedPropertiesObject
    {
        internal readonly SmoCollection<IndexedColumn> ColumnList = new SmoCollection<IndexedColumn>();
        public bool IsUnique { get; internal set; }
        public bool IsClustered { get; internal set; }
        public bool IsDisabled { get; internal set; }
        public SmoCollection<IndexedColumn> IndexedColumns { get { return ColumnList; } }
    }

    public class Trigger : ExtendedPropertiesObject
    {
        public bool Insert { get; internal set; }
        public bool Update { get; internal set; }
        public bool Delete { get; internal set; }
        public bool InsteadOf { get; internal set; }
        public bool IsEncrypted { get; internal set; }
        public bool IsEnabled { get; internal set; }
        public string TextHeader { get; internal set; }
        public string TextBody { get; internal set; }
    }

    public abstract class TableViewTableTypeBase : ScriptSchemaObjectBase
    {
        internal readonly ColumnCollection ColumnList = new ColumnCollection();
        internal readonly SmoCollection<Index> IndexList = new SmoCollection<Index>();
        public Database Parent { get; internal set; }
        public ColumnCollection Columns { get { return ColumnList; } }
        public SmoCollection<Index> Indexes { get { return IndexList; } }
    }

    public class Table : TableViewTableTypeBase
    {
        internal readonly SmoCollection<ForeignKey> ForeignKeyList = new SmoCollection<ForeignKey>();
        internal readonly SmoCollection<Trigger> TriggerList = new SmoCollection<Trigger>();
        public SmoCollection<ForeignKey> ForeignKeys { get { return ForeignKeyList; } }
        public SmoCollection<Trigger> Triggers { get { return TriggerList; } }
    }

    public class View : TableViewTableTypeBase { }

    public class StoredProcedureParameter : Column { }

    public class UserDefinedFunctionParameter : Column { }

    public class StoredProcedure : ScriptSchemaObjectBase
    {
        internal readonly SmoCollection<StoredProcedureParameter> ParameterList = new SmoCollection<StoredProcedureParameter>();
        /// <summary>
        /// Always false in this stub, unlike SMO, where IsEncrypted reports whether the procedure
        /// was created with encryption.
        /// </summary>
        public bool IsEncrypted { get { return false; } }
        public SmoCollection<StoredProcedureParameter> Parameters { get { return ParameterList; } }
    }

    public class UserDefinedFunction : ScriptSchemaObjectBase
    {
        internal readonly SmoCollection<UserDefinedFunctionParameter> ParameterList = new SmoCollection<UserDefinedFunctionParameter>();
        internal readonly ColumnCollection ColumnList = new ColumnCollection();
        /// <summary>
        /// Fixed at false as well, whereas SMO reports the function's encryption state.
        /// </summary>
        public bool IsEncrypted { get { return false; } }
        /// <summary>Null for a table-valued function, whose result is Columns.</summary>
        public DataType DataType { get; internal set; }
        public string TableVariableName { get; internal set; }
        public SmoCollection<UserDefinedFunctionParameter> Parameters { get { return ParameterList; } }
        public ColumnCollection Columns { get { return ColumnList; } }
    }

    public class TableCollection : SmoCollection<Table>
    {
        public Table this[string name, string schema]
        {
            get { return Items.FirstOrDefault(t => t.Name == name && t.Schema == schema); }
        }
    }

    public class DatabaseCollection : SmoCollection<Database>
    {
        public Database this[string name]
        {
            get { return Items.FirstOrDefault(d => d.Name == name); }
        }
    }

    public class Database : NamedSmoObject
    {
        private Catalog _catalog;

        internal Database(Server parent, string name)
        {
            Parent = parent;
            Name = name;
        }

        public Server Parent { get; private set; }

        private Catalog Objects { get { return _catalog ?? (_catalog = Catalog.Read(this)); } }

        public TableCollection Tables { get { return Objects.Tables; } }
        public SmoCollection<View> Views { get { return Objects.Views; } }
        public SmoCollection<StoredProcedure> StoredProcedures { get { return Objects.StoredProcedures; } }
        public SmoCollection<UserDefinedFunction> UserDefinedFunctions { get { return Objects.Functions; } }

        /// <summary>The catalog is read whole, so prefetching any type reads it now.</summary>
        public void PrefetchObjects(Type objectType, ScriptingOptions options)
        {
            // Both arguments are ignored here, whereas SMO uses them to choose which objects and
            // parts to load; the call only forces the lazy Objects getter, so later calls find the
            // catalog already read.
            Catalog unused = Objects;
        }
    }

    public class Server
    {
        private DatabaseCollection _databases;
        private System.Version _version;

        public Server(ServerConnection connection)
        {
            ConnectionContext = connection;
        }

        public ServerConnection ConnectionContext { get; private set; }

        public DatabaseCollection Databases
        {
            get { return _databases ?? (_databases = Catalog.ReadDatabases(this)); }
        }

        public System.Version Version
        {
            get { return _version ?? (_version = Catalog.ReadVersion(this)); }
        }
    }
}

// Part of the SMO stand-in: reads PostgreSQL's catalog (pg_catalog) through Npgsql into the SMO
// objects of Objects.cs. PostgreSQL stands in for SQL Server; comments stand in for extended
// properties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Npgsql;

namespace Microsoft.SqlServer.Management.Smo
{
    internal sealed class Catalog
    {
        public readonly TableCollection Tables = new TableCollection();
        public readonly SmoCollection<View> Views = new SmoCollection<View>();
        public readonly SmoCollection<StoredProcedure> StoredProcedures = new SmoCollection<StoredProcedure>();
        public readonly SmoCollection<UserDefinedFunction> Functions = new SmoCollection<UserDefinedFunction>();

        private const string SystemSchemas = "('pg_catalog', 'information_schema')";

        public static DatabaseCollection ReadDatabases(Server server)
        {
            var list = new DatabaseCollection();
            using (var conn = server.ConnectionContext.Open(server.ConnectionContext.DatabaseName))
                foreach (object[] row in Rows(conn, "SELECT datname FROM pg_database WHERE NOT datistemplate AND datallowconn ORDER BY datname"))
                    list.Add(new Database(server, (string)row[0]));
            return list;
        }

        public static System.Version ReadVersion(Server server)
        {
            using (var conn = server.ConnectionContext.Open(server.ConnectionContext.DatabaseName))
            {
                int num = int.Parse((string)Rows(conn, "SHOW server_version_num").First()[0]);
                // 150004 gives 15.4. The result has no build number, since System.Version(major,
                // minor) leaves Build at -1, whereas SMO's Server.Version carries the server's
                // build.
                return new System.Version(num / 10000, num % 10000);
            }
        }

        public static Catalog Read(Database db)
        {
            using (var conn = db.Parent.ConnectionContext.Open(db.Name))
            {
                var c = new Catalog();
                c.ReadRelations(conn, db);
                c.ReadRoutines(conn);
                return c;
            }
        }

        private void ReadRelations(NpgsqlConnection conn, Database db)
        {
            var byOid = new Dictionary<long, TableViewTableTypeBase>();
            foreach (object[] r in Rows(conn, @"SELECT c.oid::bigint, n.nspname::text, c.relname::text, c.relkind::text,
       obj_description(c.oid, 'pg_class'), CASE WHEN c.relkind IN ('v', 'm') THEN pg_get_viewdef(c.oid, true) END,
       n.nspname IN " + SystemSchemas + @"
FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
WHERE c.relkind IN ('r', 'p', 'v', 'm') AND n.nspname NOT LIKE 'pg_toast%'
ORDER BY n.nspname, c.relname"))
            {
                bool isView = (string)r[3] == "v" || (string)r[3] == "m";
                TableViewTableTypeBase o = isView ? (TableViewTableTypeBase)new View() : new Table();
                o.Name = (string)r[2];
                o.Schema = (string)r[1];
                o.Parent = db;
                o.IsSystemObject = (bool)r[6];
                o.Properties.SetComment(r[4] as string);
                o.Definition = isView ? "CREATE VIEW " + o.Schema + "." + o.Name + " AS\n" + r[5] : null;
                byOid[(long)r[0]] = o;
                if (isView) Views.Add((View)o); else Tables.Add((Table)o);
            }

            foreach (object[] r in Rows(conn, @"SELECT a.attrelid::bigint, a.attname::text, format_type(a.atttypid, NULL), a.atttypmod,
       NOT a.attnotnull, a.attgenerated::text = 's', pg_get_expr(d.adbin, d.adrelid), col_description(a.attrelid, a.attnum),
       format_type(a.atttypid, a.atttypmod)
FROM pg_attribute a LEFT JOIN pg_attrdef d ON d.adrelid = a.attrelid AND d.adnum = a.attnum
WHERE a.attnum > 0 AND NOT a.attisdropped
ORDER BY a.attrelid, a.attnum"))
            {
                TableViewTableTypeBase o;
                if (!byOid.TryGetValue((long)r[0], out o)) continue;
                var col = new Column { Name = (string)r[1], DataType = ToDataType((string)r[2], (int)r[3]), Nullable = (bool)r[4], Computed = (bool)r[5] };
                col.ComputedText = col.Computed ? r[6] as string : null;
                col.Properties.SetComment(r[7] as string);
                col.DeclaredType = (string)r[8];
                o.ColumnList.Add(col);
            }

            foreach (object[] r in Rows(conn, @"SELECT i.indrelid::bigint, c.relname::text, i.indisunique, i.indisclustered, NOT i.indisvalid,
       obj_description(c.oid, 'pg_class'),
       ARRAY(SELECT pg_get_indexdef(i.indexrelid, k.o::int, true) FROM unnest(i.indkey::int2[]) WITH ORDINALITY k(n, o) ORDER BY k.o),
       ARRAY(SELECT k.n = 0 FROM unnest(i.indkey::int2[]) WITH ORDINALITY k(n, o) ORDER BY k.o)
FROM pg_index i JOIN pg_class c ON c.oid = i.indexrelid
ORDER BY c.relname"))
            {
                TableViewTableTypeBase o;
                if (!byOid.TryGetValue((long)r[0], out o)) continue;
                var idx = new Index { Name = (string)r[1], IsUnique = (bool)r[2], IsClustered = (bool)r[3], IsDisabled = (bool)r[4] };
                idx.Properties.SetComment(r[5] as string);
                string[] names = (string[])r[6];
                bool[] computed = (bool[])r[7];
                for (int k = 0; k < names.Length; k++)
                    idx.ColumnList.Add(new IndexedColumn { Name = names[k], IsComputed = computed[k] });
                o.IndexList.Add(idx);
            }

            foreach (object[] r in Rows(conn, @"SELECT c.conrelid::bigint, c.conname::text, rn.nspname::text, rc.relname::text, c.confdeltype::text,
       c.convalidated, obj_description(c.oid, 'pg_constraint'),
       ARRAY(SELECT a.attname::text FROM unnest(c.conkey) WITH ORDINALITY k(n, o) JOIN pg_attribute a ON a.attrelid = c.conrelid AND a.attnum = k.n ORDER BY k.o),
       ARRAY(SELECT a.attname::text FROM unnest(c.confkey) WITH ORDINALITY k(n, o) JOIN pg_attribute a ON a.attrelid = c.confrelid AND a.attnum = k.n ORDER BY k.o)
FROM pg_constraint c JOIN pg_class rc ON rc.oid = c.confrelid JOIN pg_namespace rn ON rn.oid = rc.relnamespace
WHERE c.contype = 'f'
ORDER BY c.conname"))
            {
                TableViewTableTypeBase o;
                if (!byOid.TryGetValue((long)r[0], out o) || !(o is Table)) continue;
                var fk = new ForeignKey { Name = (string)r[1], ReferencedTableSchema = (string)r[2], ReferencedTable = (string)r[3], IsEnabled = (bool)r[5] };
                switch ((string)r[4])
                {
                    case "c": fk.DeleteAction = ForeignKeyAction.Cascade; break;
                    case "n": fk.DeleteAction = ForeignKeyAction.SetNull; break;
                    case "d": fk.DeleteAction = ForeignKeyAction.SetDefault; break;
                    default: fk.DeleteAction = ForeignKeyAction.NoAction; break;
                }
                fk.Properties.SetComment(r[6] as string);
                string[] cols = (string[])r[7], refs = (string[])r[8];
                for (int k = 0; k < cols.Length; k++)
                    fk.ColumnList.Add(new ForeignKeyColumn { Name = cols[k], ReferencedColumn = refs[k] });
                ((Table)o).ForeignKeyList.Add(fk);
            }

            foreach (object[] r in Rows(conn, @"SELECT t.tgrelid::bigint, t.tgname::text, t.tgtype::int, t.tgenabled::text <> 'D',
       pg_get_triggerdef(t.oid, true), p.prosrc, obj_description(t.oid, 'pg_trigger')
FROM pg_trigger t JOIN pg_proc p ON p.oid = t.tgfoid
WHERE NOT t.tgisinternal
ORDER BY t.tgname"))
            {
                TableViewTableTypeBase o;
                if (!byOid.TryGetValue((long)r[0], out o) || !(o is Table)) continue;
                // tgtype bits: 4 insert, 8 delete, 16 update, 64 instead of.
                int type = (int)r[2];
                // TextBody is the source of the trigger function (pg_proc.prosrc), which several
                // triggers can share. In SMO it is that trigger's own body.
                var trigger = new Trigger
                {
                    Name = (string)r[1], Insert = (type & 4) != 0, Delete = (type & 8) != 0, Update = (type & 16) != 0,
                    InsteadOf = (type & 64) != 0, IsEnabled = (bool)r[3], TextHeader = (string)r[4], TextBody = (string)r[5]
                };
                trigger.Properties.SetComment(r[6] as string);
                ((Table)o).TriggerList.Add(trigger);
            }

            foreach (Table t in Tables)
                t.Definition = "CREATE TABLE " + t.Schema + "." + t.Name + " (\n"
                    + string.Join(",\n", t.Columns.Cast<Column>().Select(c => "    " + c.Name + " " + c.DeclaredType + (c.Nullable ? "" : " NOT NULL")))
                    + "\n);";
        }

        private void ReadRoutines(NpgsqlConnection conn)
        {
            foreach (object[] r in Rows(conn, @"SELECT n.nspname::text, p.proname::text, p.prokind::text, p.proretset, format_type(p.prorettype, NULL),
       ARRAY(SELECT format_type(t.t, NULL) FROM unnest(COALESCE(p.proallargtypes, p.proargtypes::oid[])) WITH ORDINALITY t(t, o) ORDER BY t.o),
       COALESCE(p.proargnames, '{}'::text[]), COALESCE(p.proargmodes::text[], '{}'::text[]),
       obj_description(p.oid, 'pg_proc'), pg_get_functiondef(p.oid)
FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace
WHERE n.nspname NOT IN " + SystemSchemas + @" AND p.prokind IN ('f', 'p') AND p.prorettype <> 'trigger'::regtype
ORDER BY n.nspname, p.proname"))
            {
                string[] types = (string[])r[5], names = (string[])r[6], modes = (string[])r[7];
                bool isProc = (string)r[2] == "p";
                // Arguments in mode 't' are the columns of RETURNS TABLE.
                var parms = new List<KeyValuePair<string, DataType>>();
                var columns = new List<KeyValuePair<string, DataType>>();
                for (int k = 0; k < types.Length; k++)
                {
                    string mode = k < modes.Length ? modes[k] : "i";
                    string name = k < names.Length ? names[k] : string.Empty;
                    var entry = new KeyValuePair<string, DataType>(name, ToDataType(types[k], -1));
                    if (mode == "t") columns.Add(entry); else parms.Add(entry);
                }

                ScriptSchemaObjectBase o;
                if (isProc)
                {
                    var sp = new StoredProcedure();
                    foreach (var p in parms) sp.ParameterList.Add(new StoredProcedureParameter { Name = "@" + p.Key, DataType = p.Value });
                    StoredProcedures.Add(sp);
                    o = sp;
                }
                else
                {
                    var f = new UserDefinedFunction();
                    foreach (var p in parms) f.ParameterList.Add(new UserDefinedFunctionParameter { Name = "@" + p.Key, DataType = p.Value });
                    if ((bool)r[3])
                    {
                        f.TableVariableName = "TABLE";
                        // Every RETURNS TABLE column is marked nullable whatever its declaration.
                        // SMO reads each column's nullability from the server.
                        foreach (var c in columns) f.ColumnList.Add(new Column { Name = c.Key, DataType = c.Value, Nullable = true });
                    }
                    else
                        f.DataType = ToDataType((string)r[4], -1);
                    Functions.Add(f);
                    o = f;
                }
                o.Schema = (string)r[0];
                o.Name = (string)r[1];
                o.Properties.SetComment(r[8] as string);
                o.Definition = (string)r[9];
            }
        }

        /// <summary>
        /// Turns a PostgreSQL type and its modifier into SMO's name, length, precision and scale,
        /// naming the common types as SQL Server does.
        /// </summary>
        internal static DataType ToDataType(string pgType, int typmod)
        {
            string baseName = pgType;
            int paren = baseName.IndexOf('(');
            if (paren >= 0) baseName = baseName.Substring(0, paren);
            var dt = new DataType();
            switch (baseName)
            {
                case "character varying": dt.Name = "varchar"; break;
                case "character": dt.Name = "char"; break;
                case "integer": dt.Name = "int"; dt.NumericPrecision = 10; break;
                case "smallint": dt.NumericPrecision = 5; dt.Name = baseName; break;
                case "bigint": dt.NumericPrecision = 19; dt.Name = baseName; break;
                case "boolean": dt.Name = "bit"; break;
                case "bytea": dt.Name = "varbinary"; dt.MaximumLength = -1; break;
                case "timestamp without time zone": dt.Name = "datetime2"; break;
                case "timestamp with time zone": dt.Name = "datetimeoffset"; break;
                case "double precision": dt.Name = "float"; dt.NumericPrecision = 53; break;
                default: dt.Name = baseName; break;
            }
            if ((dt.Name == "varchar" || dt.Name == "char") && typmod >= 4)
                dt.MaximumLength = typmod - 4;
            else if (dt.Name == "varchar" || dt.Name == "text")
                dt.MaximumLength = -1;
            if (dt.Name == "numeric" && typmod >= 4)
            {
                dt.NumericPrecision = ((typmod - 4) >> 16) & 0xFFFF;
                dt.NumericScale = (typmod - 4) & 0xFFFF;
            }
            return dt;
        }

        private static IEnumerable<object[]> Rows(NpgsqlConnection conn, string sql)
        {
            var rows = new List<object[]>();
            using (var cmd = new NpgsqlCommand(sql, conn))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    for (int k = 0; k < row.Length; k++)
                        if (row[k] is DBNull) row[k] = null;
                    rows.Add(row);
                }
            return rows;
        }
    }
}

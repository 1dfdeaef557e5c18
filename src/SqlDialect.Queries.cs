/*
 * Builds T-SQL command text for reading, writing and searching SQL Server extended properties and
 * catalog objects, and picks a concrete dialect for a connection. CreateDialect runs a
 * SERVERPROPERTY query through ReadProductVersion, maps the major version through DetectProvider,
 * and returns one of two subclasses; these must supply the abstract builders and may override the
 * virtual ones. The extended-property builders funnel into three seven-level overloads, which
 * format their arguments through GetPropertyArguments, Literal and NullIfEmpty. The batch and
 * search builders name their parameters through SqlCmdBatch.AddPrefixWithAt and fill fixed
 * templates fetched from StringTable.gm. ServerDatabase, a two-item value pair, is declared
 * alongside.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using zalmenex.Models.Search;
using zalmenex.Utils;

internal abstract partial class SqlDialect {
	/// <summary>
	/// Per-instance name handed out by GetExtendedPropertyName until SetExtendedPropertyName
	/// replaces it. None of the query builders here read it.
	/// </summary>
	protected string ExtendedPropertyName = "Anonymous";

	protected SqlDialect() { }

	/// <summary>
	/// Creates the dialect for the server of the specified SqlConnection.
	/// </summary>
	public static SqlDialect CreateDialect(SqlConnection conn) {
		// Only an Enterprise result yields SqlStatementBuilder. Express, Standard, Unknown and any
		// other value, including the enum default returned when no version row is read, all yield
		// SqlScriptBuilder.
		switch (DetectProvider(conn)) {
			case ProviderKind.Enterprise:
				return new SqlStatementBuilder();
			case ProviderKind.Express:
				return new SqlScriptBuilder();
			case ProviderKind.Standard:
				return new SqlScriptBuilder();
			default:
				return new SqlScriptBuilder();
		}
	}

	/// <summary>
	/// Gets the product version using direct sql query.
	/// </summary>
	public static string ReadProductVersion(SqlConnection conn) {
		// The connection must already be open, because ExecuteReader runs the query immediately.
		// The command and the reader are both disposed on return, and the method returns null when
		// the query produces no row.
		using (SqlCommand cmd = conn.CreateCommand()) {
			cmd.CommandText = "SELECT SERVERPROPERTY('productversion')";
			using (SqlDataReader reader = cmd.ExecuteReader()) {
				string version = null;
				if (reader.Read()) {
					version = reader.GetString(0);
				}
				return version;
			}
		}
	}

	/// <summary>
	/// Gets the ProviderKind for specified SqlConnection. 
	/// </summary>
	public static ProviderKind DetectProvider(SqlConnection conn) {
		// Takes the text before the first dot as the major version. A version starting with 10.
		// yields 10 and so Standard, one starting with 9. yields Express, and any other major maps
		// to Unknown.
		string version = ReadProductVersion(conn);
		// No row means no version, so the enum's default value is returned without any parsing.
		if (version == null) {
			return default(ProviderKind);
		}
		// Text with no dot makes IndexOf return -1, and Substring then throws
		// ArgumentOutOfRangeException.
		version = version.Substring(0, version.IndexOf('.'));
		switch (version) {
			case "11": //SQL2012
				return ProviderKind.Enterprise;
			case "10": //SQL2008
				return ProviderKind.Standard;
			case "9"://SQL2005
				return ProviderKind.Express;
			default:
				return ProviderKind.Unknown;
		}
	}

	/// <summary>
	/// Throws unless a subclass overrides it. Several members below follow the same pattern with
	/// the same message.
	/// </summary>
	public virtual string GetDatabaseName() {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	/// <summary>
	/// Returns a fixed StringTable text that the batch and description builders below pass in the
	/// level-0 type position.
	/// </summary>
	public virtual string GetSchemaType() {
		return StringTable.gm(-427184081);
	}

	public virtual string GetExtendedPropertyNamesQuery() {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string GetExtendedPropertyName() {
		return ExtendedPropertyName;
	}

	public virtual void SetExtendedPropertyName(string extendedPropertyName) {
		ExtendedPropertyName = extendedPropertyName;
	}

	/// <summary>
	/// Emits all seven positional arguments comma-separated, whichever of them are set. propName
	/// goes in raw, each type goes through Literal, and each name goes through NullIfEmpty. For
	/// example, ("P", "T0", "n0", null, null, null, null) gives P,&lt;Literal of
	/// T0&gt;,n0,null,null,null,null. propName and the names are inserted unquoted; the batch
	/// builders below pass AddPrefixWithAt results in these slots.
	/// </summary>
	private static StringBuilder GetPropertyArguments(string propName, string level0Type, string level0Name, string level1Type, string level1Name, string level2Type, string level2Name) {
		StringBuilder sb = new StringBuilder();
		sb.Append(propName).Append(",").Append(Literal(level0Type)).Append(",").Append(NullIfEmpty(level0Name)).Append(",").Append(Literal(level1Type)).Append(",").Append(NullIfEmpty(level1Name)).Append(",").Append(Literal(level2Type)).Append(",").Append(NullIfEmpty(level2Name));
		return sb;
	}

	/// <summary>
	/// Emits only the complete level pairs, each with a leading comma, and stops at the first level
	/// whose type or name is null or empty; this matches ExtendedPropertyAccessor.ResolveLevel.
	/// With level 0 set and the level-1 name empty, only ,&lt;Literal of type0&gt;,name0 is
	/// produced; with level 0 incomplete the builder stays empty. Because emptiness is checked
	/// first, NullIfEmpty never receives null here.
	/// </summary>
	private static StringBuilder GetPropertyArguments(string level0Type, string level0Name, string level1Type, string level1Name, string level2Type, string level2Name) {
		StringBuilder sb = new StringBuilder();
		if (!string.IsNullOrEmpty(level0Name) && !string.IsNullOrEmpty(level0Type)) {
			sb.Append(",").Append(Literal(level0Type)).Append(",").Append(NullIfEmpty(level0Name));
			if (!string.IsNullOrEmpty(level1Name) && !string.IsNullOrEmpty(level1Type)) {
				sb.Append(",").Append(Literal(level1Type)).Append(",").Append(NullIfEmpty(level1Name));
				if (!string.IsNullOrEmpty(level2Name) && !string.IsNullOrEmpty(level2Type)) {
					sb.Append(",").Append(Literal(level2Type)).Append(",").Append(NullIfEmpty(level2Name));
				}
			}
		}

		return sb;
	}

	/// <summary>
	/// Wraps a non-null type in the same StringTable text on both sides. A null type becomes the
	/// bare keyword null instead of being wrapped.
	/// </summary>
	private static string Literal(string str) {
		if (str != null) {
			return StringTable.gm(-427174436) + str + StringTable.gm(-427174436);
		}

		return "null";
	}

	/// <summary>
	/// Only null is replaced. An empty string passes through unchanged and leaves an empty slot
	/// between two commas.
	/// </summary>
	private static string NullIfEmpty(string strVal) {
		return strVal ?? "null";
	}

	/// <summary>
	/// The shorter overloads pad the missing levels with null, which the seven-level builders
	/// render as the keyword null.
	/// </summary>
	public virtual string GetExtendedPropertyQuery(string propName) {
		return GetExtendedPropertyQuery(propName, null, null, null, null, null, null);
	}
	
	public virtual string SetExtendedPropertyQuery(string propName, string value) {
		return SetExtendedPropertyQuery(propName, value, null, null, null, null, null, null);
	}
	
	public virtual string DeleteExtendedPropertyQuery(string propName) {
		return DeleteExtendedPropertyQuery(propName, null, null, null, null, null, null);
	}
	
	public virtual string GetExtendedPropertyQuery(string propName, string level0Type, string level0Name) {
		return GetExtendedPropertyQuery(propName, level0Type, level0Name, null, null, null, null);
	}
	
	public virtual string SetExtendedPropertyQuery(string propName, string value, string level0Type, string level0Name) {
		return SetExtendedPropertyQuery(propName, value, level0Type, level0Name, null, null, null, null);
	}
	
	public virtual string DeleteExtendedPropertyQuery(string propName, string level0Type, string level0Name) {
		return DeleteExtendedPropertyQuery(propName, level0Type, level0Name, null, null, null, null);
	}
	
	public virtual string GetExtendedPropertyQuery(string propName, string level0Type, string level0Name, string level1Type, string level1Name) {
		return GetExtendedPropertyQuery(propName, level0Type, level0Name, level1Type, level1Name, null, null);
	}
	
	public virtual string SetExtendedPropertyQuery(string propName, string value, string level0Type, string level0Name, string level1Type, string level1Name) {
		return SetExtendedPropertyQuery(propName, value, level0Type, level0Name, level1Type, level1Name, null, null);
	}
	
	public virtual string DeleteExtendedPropertyQuery(string propName, string level0Type, string level0Name, string level1Type, string level1Name) {
		return DeleteExtendedPropertyQuery(propName, level0Type, level0Name, level1Type, level1Name, null, null);
	}
	
	public virtual string GetExtendedPropertyQuery(string propName, string level0Type, string level0Name, string level1Type, string level1Name, string level2Type, string level2Name) {
		// For propName P with only level 0 given, this yields exec sp_getextendedproperty
		// P,<Literal of T0>,n0,null,null,null,null.
		StringBuilder sb = new StringBuilder("exec sp_getextendedproperty ");
		sb.Append(GetPropertyArguments(propName, level0Type, level0Name, level1Type, level1Name, level2Type, level2Name));
		return sb.ToString();
	}
	
	public virtual string SetExtendedPropertyQuery(string propName, string value, string level0Type, string level0Name, string level1Type, string level1Name, string level2Type, string level2Name) {
		// sb holds propName, value and the complete level pairs only. It is appended to both
		// branches of the trailing select case, so the two branches carry identical text.
		StringBuilder sb = new StringBuilder();
		sb.Append(propName).Append(",").Append(value).Append(GetPropertyArguments(level0Type, level0Name, level1Type, level1Name, level2Type, level2Name));
		StringBuilder sb1 = new StringBuilder("exec sp_addextendedproperty ");
		// The add call always takes the full seven-argument list followed by a fixed named @value
		// argument, whatever value the caller passed.
		sb1.Append(GetPropertyArguments(propName, level0Type, level0Name, level1Type, level1Name, level2Type, level2Name)).AppendLine(", @value = 'nevermind'");
		// Since both branches append the same sb, either outcome of the @@rowcount test selects
		// the same expression.
		sb1.Append("select case when @@rowcount > 0 THEN ").Append(sb).Append(Environment.NewLine);
		sb1.Append("else ").Append(sb).Append(" end");
		return sb1.ToString();
	}
	
	public virtual string DeleteExtendedPropertyQuery(string propName, string level0Type, string level0Name, string level1Type, string level1Name, string level2Type, string level2Name) {
		// Emits propName followed only by the complete level pairs from the six-argument
		// GetPropertyArguments. Absent levels are left out entirely instead of being passed as
		// null.
		StringBuilder sb = new StringBuilder("exec sp_getextendedproperty ");
		sb.Append(propName).Append(GetPropertyArguments(level0Type, level0Name, level1Type, level1Name, level2Type, level2Name));
		return sb.ToString();
	}
	
	/// <summary>
	/// The four list queries return fixed StringTable texts and take no parameters.
	/// </summary>
	public virtual string GetTablesListQuery() {
		return StringTable.gm(-427174770);
	}
	
	public virtual string GetViewsListQuery() {
		return StringTable.gm(-427174906);
	}
	
	public virtual string GetStoredProceduresListQuery() {
		return StringTable.gm(-427172958);
	}
	
	public virtual string GetFunctionsListQuery() {
		return StringTable.gm(-427173082);
	}
	
	public virtual string RenderBatchQuery(SqlCmdBatch builder) {
		// Passes the builder's PropertyName parameter as the property. Level 0 is the schema type
		// plus a builder parameter, level 1 is a fixed type plus another builder parameter, and
		// level 2 is padded with null.
		return GetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), GetSchemaType(), builder.AddPrefixWithAt(StringTable.gm(-427195361)), StringTable.gm(-427193719), builder.AddPrefixWithAt(StringTable.gm(-427193887)));
	}
	
	public virtual string RenderBatchValueQuery(SqlCmdBatch builder) {
		// Uses the six-argument Set overload, so level 2 is padded with null. Here the value and
		// names are fixed StringTable texts rather than builder parameters.
		return SetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), StringTable.gm(-427173189), GetSchemaType(), StringTable.gm(-427173194), StringTable.gm(-427193719), StringTable.gm(-427173244));
	}
	
	public virtual string RenderBatchParent(SqlCmdBatch builder) {
		// Same level layout as RenderBatchQuery, but the names are fixed texts and a level-2 pair
		// is filled in.
		return GetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), GetSchemaType(), StringTable.gm(-427173269), StringTable.gm(-427193719), StringTable.gm(-427173244), StringTable.gm(-427195342), StringTable.gm(-427173255));
	}
	
	public virtual string RenderBatchFull(SqlCmdBatch builder) {
		// Level-2 counterpart of RenderBatchValueQuery. It reuses the same value and level texts
		// and adds the level-2 pair from RenderBatchParent.
		return SetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), StringTable.gm(-427173189), GetSchemaType(), StringTable.gm(-427173194), StringTable.gm(-427193719), StringTable.gm(-427173244), StringTable.gm(-427195342), StringTable.gm(-427173255));
	}
	
	public virtual string GetTableColumnsQuery(SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string FormatBatchNames(SqlCmdBatch builder) {
		// string.Format fills template placeholders 0 to 3 with the property parameter, the schema
		// type and two builder parameters. A template with fewer placeholders ignores the extra
		// arguments; one with a higher index would throw FormatException.
		return string.Format(StringTable.gm(-427173297), builder.AddPrefixWithAt("PropertyName"), GetSchemaType(), builder.AddPrefixWithAt(StringTable.gm(-427195361)), builder.AddPrefixWithAt(StringTable.gm(-427193887)));
	}
	
	public virtual string FormatBatchPair(SqlCmdBatch builder) {
		// Supplies the same two builder parameters as FormatBatchNames, in the opposite order.
		return string.Format(StringTable.gm(-427171873), builder.AddPrefixWithAt(StringTable.gm(-427193887)), builder.AddPrefixWithAt(StringTable.gm(-427195361)));
	}
	
	/// <summary>
	/// Together with GetObjectDefinitionQuery, these are the three members every concrete dialect
	/// must supply.
	/// </summary>
	public abstract string GetIndexesQuery(SqlCmdBatch builder);
	
	public abstract string RenderBatchBody(SqlCmdBatch builder);
	
	public virtual string GetTableNamesSearchQuery(SearchType sType, SqlCmdBatch builder) {
		// When DescribeSearch returns null for an unhandled SearchType, string.Format inserts an
		// empty string, so the template's placeholder ends up empty.
		return string.Format(StringTable.gm(-427172386), DescribeSearch(sType, builder));
	}
	
	public virtual string GetTableColumnNamesSearchQuery(SearchType sType, SqlCmdBatch builder) {
		return string.Format(StringTable.gm(-427172573), DescribeSearch(sType, builder));
	}
	
	public virtual string GetTableCommentsSearchQuery(SearchType sType, SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string GetTableColumnCommentsSearchQuery(SearchType sType, SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string GetViewDescriptionQuery(SqlCmdBatch builder) {
		// Same shape as RenderBatchQuery, differing only in the level-1 type and the level-1
		// parameter.
		return GetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), GetSchemaType(), builder.AddPrefixWithAt(StringTable.gm(-427195361)), StringTable.gm(-427193723), builder.AddPrefixWithAt(StringTable.gm(-427193024)));
	}
	
	public virtual string RenderBatchAliasType(SqlCmdBatch builder) {
		// The Alias builders mirror RenderBatchValueQuery, RenderBatchParent and RenderBatchFull,
		// with a different level-1 type and name.
		return SetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), StringTable.gm(-427173189), GetSchemaType(), StringTable.gm(-427173194), StringTable.gm(-427193723), StringTable.gm(-427172779));
	}
	
	public virtual string RenderBatchAliasPair(SqlCmdBatch builder) {
		return GetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), GetSchemaType(), StringTable.gm(-427173269), StringTable.gm(-427193723), StringTable.gm(-427172779), StringTable.gm(-427195342), StringTable.gm(-427173255));
	}
	
	public virtual string RenderBatchAliasFull(SqlCmdBatch builder) {
		return SetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), StringTable.gm(-427173189), GetSchemaType(), StringTable.gm(-427173194), StringTable.gm(-427193723), StringTable.gm(-427172779), StringTable.gm(-427195342), StringTable.gm(-427173255));
	}
	
	public virtual string RenderBatchAliasBody(SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string GetViewNamesSearchQuery(SearchType sType, SqlCmdBatch builder) {
		return string.Format(StringTable.gm(-427172827), DescribeSearch(sType, builder));
	}
	
	public virtual string GetViewColumnNamesSearchQuery(SearchType sType, SqlCmdBatch builder) {
		return string.Format(StringTable.gm(-427170881), DescribeSearch(sType, builder));
	}
	
	public virtual string GetViewCommentsSearchQuery(SearchType sType, SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string GetViewColumnCommentsSearchQuery(SearchType sType, SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string RenderBatchKey(SqlCmdBatch builder) {
		// The Key builders follow the same pattern with their own level-1 type. RenderBatchKey
		// passes builder parameters, while RenderBatchKeyName, RenderBatchKeyType and
		// RenderBatchKeyFull use fixed texts.
		return GetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), GetSchemaType(), builder.AddPrefixWithAt(StringTable.gm(-427195361)), StringTable.gm(-427193627), builder.AddPrefixWithAt(StringTable.gm(-427192495)));
	}
	
	public virtual string RenderBatchKeyName(SqlCmdBatch builder) {
		return SetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), StringTable.gm(-427173189), GetSchemaType(), StringTable.gm(-427173194), StringTable.gm(-427193627), StringTable.gm(-427171110));
	}
	
	public virtual string FormatBatchKey(SqlCmdBatch builder) {
		// Same placeholder layout as FormatBatchNames, with a different last builder parameter.
		return string.Format(StringTable.gm(-427171155), builder.AddPrefixWithAt("PropertyName"), GetSchemaType(), builder.AddPrefixWithAt(StringTable.gm(-427195361)), builder.AddPrefixWithAt(StringTable.gm(-427192495)));
	}
	
	public virtual string RenderBatchKeyType(SqlCmdBatch builder) {
		return GetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), GetSchemaType(), StringTable.gm(-427173269), StringTable.gm(-427193627), StringTable.gm(-427171110), StringTable.gm(-427192511), StringTable.gm(-427171612));
	}
	
	public virtual string RenderBatchKeyFull(SqlCmdBatch builder) {
		return SetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), StringTable.gm(-427173189), GetSchemaType(), StringTable.gm(-427173194), StringTable.gm(-427193627), StringTable.gm(-427171110), StringTable.gm(-427192511), StringTable.gm(-427171612));
	}
	
	public virtual string GetProcedureNamesSearchQuery(SearchType sType, SqlCmdBatch builder) {
		// Uses concatenation instead of Format, so a null predicate simply disappears between the
		// two fixed fragments.
		return StringTable.gm(-427171633) + DescribeSearch(sType, builder) + StringTable.gm(-427171775);
	}
	
	public virtual string GetProcedureParameterNamesSearchQuery(SearchType sType, SqlCmdBatch builder) {
		// Shares its closing fragment with GetSQLFunctionParameterNamesSearchQuery.
		return StringTable.gm(-427171755) + DescribeSearch(sType, builder) + StringTable.gm(-427169951);
	}
	
	public virtual string GetProcedureCommentsSearchQuery(SearchType sType, SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string GetProcedureParameterCommentsSearchQuery(SearchType sType, SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string GetTableFunctionDescriptionQuery(SqlCmdBatch builder) {
		// Function variant of GetViewDescriptionQuery, differing in the level-1 type and the
		// level-1 parameter.
		return GetExtendedPropertyQuery(builder.AddPrefixWithAt("PropertyName"), GetSchemaType(), builder.AddPrefixWithAt(StringTable.gm(-427195361)), StringTable.gm(-427193580), builder.AddPrefixWithAt(StringTable.gm(-427193899)));
	}
	
	public virtual string GetFunctionInfoQuery(SqlCmdBatch builder) {
		// The function-info and function-parameter queries use the same two builder parameters as
		// GetTableFunctionDescriptionQuery.
		return string.Format(StringTable.gm(-427170012), builder.AddPrefixWithAt(StringTable.gm(-427195361)), builder.AddPrefixWithAt(StringTable.gm(-427193899)));
	}
	
	public virtual string GetTableFunctionColumnsQuery(SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string GetFunctionParametersQuery(SqlCmdBatch builder) {
		return string.Format(StringTable.gm(-427170290), builder.AddPrefixWithAt("PropertyName"), GetSchemaType(), builder.AddPrefixWithAt(StringTable.gm(-427195361)), builder.AddPrefixWithAt(StringTable.gm(-427193899)));
	}
	
	public virtual string RenderDefaultBody() {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	internal static string DescribeSearch(SearchType stype, SqlCmdBatch builder) {
		switch (stype) {
			case SearchType.StartsWith:
				return string.Format("@name LIKE {0}+'%'", builder.AddPrefixWithAt("Value"));
			case SearchType.Contains:
				return string.Format("@name LIKE '%'+{0}+'%'", builder.AddPrefixWithAt("Value"));
			case SearchType.EndsWith:
				return string.Format("@name LIKE '%'+{0}", builder.AddPrefixWithAt("Value"));
			case SearchType.ExactMatch:
				return "@name = " + builder.AddPrefixWithAt("Value");
			default:
				return null;
		}
	}
	
	public virtual string GetSQLFunctionNamesSearchQuery(SearchType sType, SqlCmdBatch builder) {
		// Function-name and function-column searches take the Format path used for tables, while
		// the function-parameter search uses concatenation.
		return string.Format(StringTable.gm(-427168841), DescribeSearch(sType, builder));
	}
	
	public virtual string GetSQLFunctionCommentsSearchQuery(SearchType sType, SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string GetSQLFunctionParameterNamesSearchQuery(SearchType sType, SqlCmdBatch builder) {
		return StringTable.gm(-427168998) + DescribeSearch(sType, builder) + StringTable.gm(-427169951);
	}
	
	public virtual string GetSQLFunctionParameterCommentsSearchQuery(SearchType sType, SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string GetSQLFunctionColumnNamesSearchQuery(SearchType sType, SqlCmdBatch builder) {
		return string.Format(StringTable.gm(-427169193), DescribeSearch(sType, builder));
	}
	
	public virtual string GetSQLFunctionColumnCommentsSearchQuery(SearchType sType, SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string GetDependsOnObjectsQuery(SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public virtual string GetReferencedByObjectsQuery(SqlCmdBatch builder) {
		throw new Exception("Sorry! This feature is currently not available for any database object.");
	}
	
	public abstract string GetObjectDefinitionQuery(SqlCmdBatch builder);
}

/// <summary>
/// Two-item counterpart of LevelTriple: read-only server and database values, itemwise equality
/// under default comparers, and an order-sensitive hash.
/// </summary>
internal sealed class ServerDatabase<T0, T1> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T0 server;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T1 database;

	[System.Diagnostics.DebuggerHidden]
	public ServerDatabase(T0 item1, T1 item2) {
		this.server = item1;
		this.database = item2;
	}

	public T0 Server { get { return server; } }
	public T1 Database { get { return database; } }

	[System.Diagnostics.DebuggerHidden]
	public override string ToString() {
		// Prints {server, database}; a null item prints as nothing.
		StringBuilder sb = new StringBuilder("{");
		sb.Append(server);
		sb.Append(", ");
		sb.Append(database);
		sb.Append("}");
		return sb.ToString();
	}


	[System.Diagnostics.DebuggerHidden]
	public override bool Equals(object obj) {
		// An object of any other type, including a pair with different type arguments, fails the
		// as cast and compares unequal.
		ServerDatabase<T0, T1> other = obj as ServerDatabase<T0, T1>;
		return other != null
			&& System.Collections.Generic.EqualityComparer<T0>.Default.Equals(server, other.server)
			&& System.Collections.Generic.EqualityComparer<T1>.Default.Equals(database, other.database);
	}

	[System.Diagnostics.DebuggerHidden]
	public override int GetHashCode() {
		// Uses a different seed from LevelTriple and the same multiplier. Overflow wraps in the
		// default unchecked context.
		int hash = 9858946;
		hash = hash * -1521134295 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(server);
		hash = hash * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(database);
		return hash;
	}
}

/*
 * Builds SQL Server catalog queries as plain strings. The helpers ObjectId, PropertyJoin and the
 * column, foreign key and parameter scripts wrap fixed SQL around parameter names taken from the
 * batch's AddPrefix or AddPrefixWithAt. Descriptions come from sys.extended_properties, with the
 * property name itself passed as a parameter. Result columns are named or placed where the model
 * readers look for them. Subclasses supply the table index query, the table name parameter and the
 * batch rendering.
 */
using zalmenex.Models.DataAccessLayer;
using zalmenex.Utils;

/// <summary>
/// The members of the dialect that its subclasses and the models share: the extended property
/// placeholders, the object type query and the scripts the models queue in their batches. Every
/// value in these scripts is a parameter; the parameter names come from the batch, as the models
/// bind them.
/// </summary>
internal abstract partial class SqlDialect
{
	// Placeholders of the extended property queries and the names their parameters are bound by.
	public const string SQL_PROPERTYNAME = "PropertyName";
	public const string SQL_VALUE_GETTER = "@" + SQL_PROPERTYNAME;
	public const string SQL_PROPERTYVALUE = "PropertyValue";
	public const string SQL_VALUE_SETTER = "@" + SQL_PROPERTYVALUE;
	public const string SQL_L0NAME = "L0Name";
	public const string SQL_L0NAME_GETTER = "@" + SQL_L0NAME;
	public const string SQL_L1NAME = "L1Name";
	public const string SQL_L1NAME_GETTER = "@" + SQL_L1NAME;
	public const string SQL_L2NAME = "L2Name";
	public const string SQL_L2NAME_GETTER = "@" + SQL_L2NAME;

	public abstract string GetTableIdxQuery();

	public abstract string GetTableNameParameter();

	public abstract string RenderBatchFunction(SqlCmdBatch builder);

	public abstract string RenderBatchExistenceCheck(SqlCmdBatch builder);

	/// <summary>
	/// The type code of an object, for DAL.GetObjectType.
	/// </summary>
	public virtual string getObjectTypeQuery() {
		// Returns sys.objects.type, the one- or two-letter type code, matched by schema and object
		// name through DAL's @SchemaName and @ObjectName. An object that does not exist gives no
		// row.
		return "SELECT o.[type] FROM sys.objects o JOIN sys.schemas s ON s.schema_id = o.schema_id"
			+ " WHERE s.name = " + DAL.ST_SCHEMA_NAME + " AND o.name = " + DAL.ST_OBJECT_NAME;
	}

	/// <summary>
	/// The names of the extended properties that the description searches read: the current one.
	/// </summary>
	public virtual string GetDescriptionPropertyNames() {
		// A subclass can override this to search several names. The base passes on only what
		// GetExtendedPropertyName returns.
		return GetExtendedPropertyName();
	}

	private static string ObjectId(string schema, string name) {
		// Both arguments are SQL expressions (parameters or columns), so the name is assembled
		// inside SQL. With @schema = 'dbo' and @table = 'Order Details' it evaluates
		// OBJECT_ID('[dbo].[Order Details]'). A missing object gives NULL, which then matches
		// nothing.
		return "OBJECT_ID(QUOTENAME(" + schema + ") + '.' + QUOTENAME(" + name + "))";
	}

	// The value of the named extended property on an object (minor 0) or one of its parts.
	private static string PropertyJoin(string alias, int propertyClass, string majorId, string minorId, string propertyName) {
		// The LEFT JOIN keeps rows that have no such property, with a NULL value. Class 1 covers
		// objects and columns and class 2 covers parameters. Minor 0 is the object itself. Name is
		// part of the key of sys.extended_properties, so each source row gets at most one match.
		return " LEFT JOIN sys.extended_properties " + alias + " ON " + alias + ".class = " + propertyClass
			+ " AND " + alias + ".major_id = " + majorId + " AND " + alias + ".minor_id = " + minorId
			+ " AND " + alias + ".name = " + propertyName;
	}

	private static string ObjectDescription(SqlCmdBatch batch, string nameParameter) {
		// Value is sql_variant, so it is cast to nvarchar(max). The result is no row when the
		// object is missing or lacks the property.
		return "SELECT CAST(ep.value AS nvarchar(max)) AS " + MagicStrings.DESCRIPTION + " FROM sys.extended_properties ep"
			+ " WHERE ep.class = 1 AND ep.minor_id = 0 AND ep.major_id = " + ObjectId(batch.AddPrefix(MagicStrings.SCHEMA), nameParameter)
			+ " AND ep.name = " + batch.AddPrefix(MagicStrings.ONAME);
	}

	public virtual string GetTableDescriptionScript(SqlCmdBatch batch) {
		return ObjectDescription(batch, batch.AddPrefix(MagicStrings.TABLE));
	}

	public virtual string GetProcedureDescriptionScript(SqlCmdBatch batch) {
		return ObjectDescription(batch, batch.AddPrefix(MagicStrings.PROC));
	}

	public virtual string GetFunctionDescriptionScript(SqlCmdBatch batch) {
		// Unlike @table and @proc, NAME carries no @ of its own, so the function's name parameter
		// is built with AddPrefixWithAt.
		return ObjectDescription(batch, batch.AddPrefixWithAt(MagicStrings.NAME));
	}

	// Columns of a table or view in the order MyTableColumn reads them: PK at 11, the computed
	// definition at 12.
	private static string ColumnsScript(string schema, string name, string propertyName) {
		// The object id is rebuilt from each row's own schema and table. The identity, description
		// and computed column lookups therefore follow every row.
		string id = ObjectId("c.TABLE_SCHEMA", "c.TABLE_NAME");
		// COLUMNPROPERTY 'ColumnId' supplies the minor_id of the column's description. A table has
		// at most one primary key, so the PK join adds at most one row per column. IS_NULLABLE
		// holds YES or NO. Non-computed columns get a NULL definition.
		return "SELECT c.COLUMN_NAME AS NAME, c.ORDINAL_POSITION, c.DATA_TYPE, c.CHARACTER_MAXIMUM_LENGTH, c.NUMERIC_PRECISION, c.NUMERIC_SCALE,"
			+ " c.IS_NULLABLE, c.COLUMN_DEFAULT, COLUMNPROPERTY(" + id + ", c.COLUMN_NAME, 'IsIdentity') AS IS_IDENTITY,"
			+ " CAST(ep.value AS nvarchar(max)) AS DESCRIPTION, c.COLLATION_NAME, pk.CONSTRAINT_NAME AS PK, cc.definition AS ComputedColumnDefinition"
			+ " FROM INFORMATION_SCHEMA.COLUMNS c"
			+ PropertyJoin("ep", 1, id, "COLUMNPROPERTY(" + id + ", c.COLUMN_NAME, 'ColumnId')", propertyName)
			+ " LEFT JOIN (INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE pk"
			+ " ON pk.CONSTRAINT_SCHEMA = tc.CONSTRAINT_SCHEMA AND pk.CONSTRAINT_NAME = tc.CONSTRAINT_NAME)"
			+ " ON tc.CONSTRAINT_TYPE = 'PRIMARY KEY' AND tc.TABLE_SCHEMA = c.TABLE_SCHEMA AND tc.TABLE_NAME = c.TABLE_NAME AND pk.COLUMN_NAME = c.COLUMN_NAME"
			+ " LEFT JOIN sys.computed_columns cc ON cc.object_id = " + id + " AND cc.name = c.COLUMN_NAME"
			+ " WHERE c.TABLE_SCHEMA = " + schema + " AND c.TABLE_NAME = " + name
			+ " ORDER BY c.ORDINAL_POSITION";
	}

	public virtual string GetTableColumnsScript(SqlCmdBatch batch) {
		return ColumnsScript(batch.AddPrefix(MagicStrings.SCHEMA), batch.AddPrefix(MagicStrings.TABLE), batch.AddPrefix(MagicStrings.ONAME));
	}

	public virtual string GetViewColumns(SqlCmdBatch batch) {
		// The parameter names here are @schema, @view and @connection rather than MagicStrings
		// constants, so the caller must bind these three. The third is the one compared with the
		// extended property name.
		return ColumnsScript(batch.AddPrefix("@schema"), batch.AddPrefix("@view"), batch.AddPrefix("@connection"));
	}

	// One row per column pair, in the positions MyForeignKey reads; the rows of a key follow each
	// other.
	private static string ForeignKeysScript(string where, string description) {
		// The select list is positional, without aliases: 0 key name; 1 to 3 parent schema, table
		// and column; 4 to 6 referenced schema, table and column; 7 disabled; 8 and 9 delete and
		// update actions; 10 description. A two-column key yields two rows, kept in key order by
		// constraint_column_id. The where fragment must start with a space.
		return "SELECT fk.name, SCHEMA_NAME(pt.schema_id), pt.name, pc.name, SCHEMA_NAME(rt.schema_id), rt.name, rc.name,"
			+ " fk.is_disabled, fk.delete_referential_action, fk.update_referential_action, " + description
			+ " FROM sys.foreign_keys fk"
			+ " JOIN sys.foreign_key_columns fkc ON fkc.constraint_object_id = fk.object_id"
			+ " JOIN sys.tables pt ON pt.object_id = fk.parent_object_id"
			+ " JOIN sys.columns pc ON pc.object_id = fkc.parent_object_id AND pc.column_id = fkc.parent_column_id"
			+ " JOIN sys.tables rt ON rt.object_id = fk.referenced_object_id"
			+ " JOIN sys.columns rc ON rc.object_id = fkc.referenced_object_id AND rc.column_id = fkc.referenced_column_id"
			+ where
			+ " ORDER BY SCHEMA_NAME(pt.schema_id), pt.name, fk.name, fkc.constraint_column_id";
	}

	public virtual string GetForeignKeysScript(SqlCmdBatch batch) {
		// The property join comes before WHERE because ForeignKeysScript appends the fragment
		// directly after its last join.
		return ForeignKeysScript(
			PropertyJoin("ep", 1, "fk.object_id", "0", batch.AddPrefix(MagicStrings.ONAME))
			+ " WHERE fk.parent_object_id = " + ObjectId(batch.AddPrefix(MagicStrings.SCHEMA), batch.AddPrefix(MagicStrings.TABLE)),
			"CAST(ep.value AS nvarchar(max))");
	}

	public virtual string GetReferencingForeignKeysScript(SqlCmdBatch batch) {
		// This lists keys in any table that point at this table. There is no description join, so
		// position 10 is a typed NULL, which keeps the same columns and types as
		// GetForeignKeysScript.
		return ForeignKeysScript(
			" WHERE fk.referenced_object_id = " + ObjectId(batch.AddPrefix(MagicStrings.SCHEMA), batch.AddPrefix(MagicStrings.TABLE)),
			"CAST(NULL AS nvarchar(max))");
	}

	public virtual string GetTableTriggersScript(SqlCmdBatch batch) {
		// DESC is a reserved word, so its alias is bracketed. The Exec* object properties report
		// which actions fire the trigger. OBJECT_DEFINITION gives NULL for an encrypted trigger.
		return "SELECT t.name AS NAME, t.type_desc AS TYPE, o.create_date AS CREATED, o.modify_date AS MODIFIED, t.is_disabled AS IS_DISABLED,"
			+ " OBJECTPROPERTY(t.object_id, 'ExecIsAnsiNullsOn') AS IS_ANSI_NULLS_ON, OBJECTPROPERTY(t.object_id, 'ExecIsQuotedIdentOn') AS IS_QUOTED_IDENT_ON,"
			+ " OBJECTPROPERTY(t.object_id, 'IsEncrypted') AS IS_ENCRYPTED, o.is_ms_shipped AS IS_MS_SHIPPED, t.is_not_for_replication AS IS_NOT_FOR_REPLICATION,"
			+ " t.is_instead_of_trigger AS INSTEAD_OF_TRIGGER, OBJECTPROPERTY(t.object_id, 'ExecIsAfterTrigger') AS IS_AFTER_TRIGGER,"
			+ " OBJECTPROPERTY(t.object_id, 'ExecIsInsertTrigger') AS IS_INSERT_TRIGGER, OBJECTPROPERTY(t.object_id, 'ExecIsUpdateTrigger') AS IS_UPDATE_TRIGGER,"
			+ " OBJECTPROPERTY(t.object_id, 'ExecIsDeleteTrigger') AS IS_DELETE_TRIGGER, OBJECT_DEFINITION(t.object_id) AS OTEXT,"
			+ " CAST(ep.value AS nvarchar(max)) AS [DESC]"
			+ " FROM sys.triggers t JOIN sys.objects o ON o.object_id = t.object_id"
			+ PropertyJoin("ep", 1, "t.object_id", "0", batch.AddPrefix(MagicStrings.ONAME))
			+ " WHERE t.parent_id = " + ObjectId(batch.AddPrefix(MagicStrings.SCHEMA), batch.AddPrefix(MagicStrings.TABLE))
			+ " ORDER BY t.name";
	}

	public virtual string GetCheckConstraintsScript(SqlCmdBatch batch) {
		// The LEFT JOIN is needed because a table-level constraint has parent_column_id 0. That
		// matches no column and leaves CHECK_COLUMN_NAME NULL.
		return "SELECT cc.name AS NAME, cc.definition AS TSQL_DEFINITION, CAST(ep.value AS nvarchar(max)) AS DESCRIPTION,"
			+ " c.name AS CHECK_COLUMN_NAME, OBJECTPROPERTY(cc.object_id, 'IsEncrypted') AS IS_ENCRYPTED,"
			+ " cc.is_ms_shipped AS IS_MS_SHIPPED, cc.is_disabled AS IS_DISABLED"
			+ " FROM sys.check_constraints cc"
			+ " LEFT JOIN sys.columns c ON c.object_id = cc.parent_object_id AND c.column_id = cc.parent_column_id"
			+ PropertyJoin("ep", 1, "cc.object_id", "0", batch.AddPrefix(MagicStrings.ONAME))
			+ " WHERE cc.parent_object_id = " + ObjectId(batch.AddPrefix(MagicStrings.SCHEMA), batch.AddPrefix(MagicStrings.TABLE))
			+ " ORDER BY cc.name";
	}

	// Parameters in the positions MyParameter reads: the ordinal at 0, the description at 10.
	private static string ParametersScript(SqlCmdBatch batch, string nameParameter) {
		// A parameter's extended property uses class 2 with its parameter id as minor_id, matched
		// here by ORDINAL_POSITION. The filter ORDINAL_POSITION > 0 drops the ordinal-0 row that
		// INFORMATION_SCHEMA.PARAMETERS gives for a function's return value.
		return "SELECT p.ORDINAL_POSITION, p.PARAMETER_NAME AS NAME, p.DATA_TYPE, p.CHARACTER_MAXIMUM_LENGTH, p.NUMERIC_PRECISION, p.NUMERIC_SCALE,"
			+ " p.PARAMETER_MODE, p.IS_RESULT, p.CHARACTER_SET_NAME, p.COLLATION_NAME, CAST(ep.value AS nvarchar(max)) AS DESCRIPTION"
			+ " FROM INFORMATION_SCHEMA.PARAMETERS p"
			+ PropertyJoin("ep", 2, ObjectId("p.SPECIFIC_SCHEMA", "p.SPECIFIC_NAME"), "p.ORDINAL_POSITION", batch.AddPrefix(MagicStrings.ONAME))
			+ " WHERE p.SPECIFIC_SCHEMA = " + batch.AddPrefix(MagicStrings.SCHEMA) + " AND p.SPECIFIC_NAME = " + nameParameter
			+ " AND p.ORDINAL_POSITION > 0 ORDER BY p.ORDINAL_POSITION";
	}

	public virtual string GetProcedureParametersScript(SqlCmdBatch batch) {
		return ParametersScript(batch, batch.AddPrefix(MagicStrings.PROC));
	}

	public virtual string GetFunctionParametersScript(SqlCmdBatch batch) {
		return ParametersScript(batch, batch.AddPrefixWithAt(MagicStrings.NAME));
	}

	/// <summary>
	/// Dates and return type of a function, under the names MyFunctionBase and DAL read.
	/// </summary>
	public virtual string GetFunctionInfoScript(SqlCmdBatch batch) {
		// A function that is absent gives no row. For a table-valued function, DATA_TYPE reads
		// TABLE. The casts fix the types the columns come back as: tinyint for precision and int
		// for scale.
		return "SELECT r.CREATED AS DateCreated, r.LAST_ALTERED AS DateAltered, r.DATA_TYPE, r.CHARACTER_MAXIMUM_LENGTH,"
			+ " CAST(r.NUMERIC_PRECISION AS tinyint) AS NUMERIC_PRECISION, CAST(r.NUMERIC_SCALE AS int) AS NUMERIC_SCALE"
			+ " FROM INFORMATION_SCHEMA.ROUTINES r"
			+ " WHERE r.ROUTINE_SCHEMA = " + batch.AddPrefix(MagicStrings.SCHEMA) + " AND r.ROUTINE_NAME = " + batch.AddPrefixWithAt(MagicStrings.NAME);
	}
}

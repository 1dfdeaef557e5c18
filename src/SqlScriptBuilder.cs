/*
 * Supplies one SqlDialect's SQL text: each override returns a template string and runs nothing.
 * Identifiers come from SqlCmdBatchExtenstions.AddPrefixWithAt applied to the optional batch s and
 * a base name such as SchemaName, and several templates also embed GetTableNameParameter's
 * @TableName. The pieces are guard blocks that RETURN early when an object exists, CREATE VIEW and
 * CREATE FUNCTION batches, and ranked search SELECTs whose conditions end in
 * SqlDialect.DescribeSearch text. Many are not complete statements, so the caller must add the
 * WHEN, END, FROM or sort terms around them.
 */
using System.Linq;
using System.Web;
using zalmenex.Utils;
using zalmenex.Models.Search;

internal sealed class SqlScriptBuilder : SqlDialect
{
	public override string GetTableIdxQuery()
	{
		return @"
(
	SELECT TOP 1 [Idx]
	FROM [dbo].[TableList]
	WHERE [SchemaName] = @SchemaName
	AND [TableName] = @TableName
)
";
	}

	/// <summary>
	/// GetTableIdxQuery spells this name literally, so a rename must change both places.
	/// </summary>
	public override string GetTableNameParameter()
	{
		return "@TableName";
	}

	public override string GetExtendedPropertyNamesQuery()
	{
		return "DB_NAME()";
	}

	/// <summary>
	/// Resolves only where the caller's FROM exposes a source named TABLES.
	/// </summary>
	public override string GetFunctionsListQuery()
	{
		return "[TABLES].[NAME]";
	}

	/// <summary>
	/// RETURN ends the batch, so statements appended after this guard run only when both existence
	/// checks fail. {0}, the prefixed DATABASE_NAME, goes to OBJECT_ID with type V, and {1}, the
	/// prefixed tbl_table, is looked up in information_schema.views.
	/// </summary>
	public override string FormatBatchNames(SqlCmdBatch s = null)
	{
		return string.Format(@"
IF
(
	OBJECT_ID(N'{0}', N'V') IS NOT NULL   -- SQL Serverのみ。 ⇒ 定義済み。
	OR ( DB_NAME() = N'pg_temp' AND EXISTS ( SELECT * FROM information_schema.views WHERE table_schema = 'dbo' AND table_name = '{1}' ) ) -- Postgresqlのみ。 ⇒ 定義済み。
)
BEGIN
	RETURN;
END;

", 
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "tbl_table"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName")
		);
	}

	/// <summary>
	/// Each of the two guards RETURNs only when DB_NAME() is pg_temp and all four further checks
	/// hold, so on any other database neither guard stops the batch. The first looks for the
	/// prefixed tbl_table in postgres_views_definitions, and the second looks for the prefixed
	/// SchemaName in pg_catalog.pg_views.
	/// </summary>
	public override string FormatBatchPair(SqlCmdBatch s = null)
	{
		return 
		@"

IF (
        ( Db_Name() = N'pg_temp' -- Postgresqlのみ。
        and EXISTS ( select * from postgres_views_definitions pvd where pvd.table_name = '" + SqlCmdBatchExtenstions.AddPrefixWithAt(s, "tbl_table") + @"' and pvd.schemaname = 'dbo' )
        and Get_dataBaseId( ) > 2
        and Has_dbaccess( pg_databases.datname ) = 1
        and PG_IsOtherTempSchema ( PG_NameSpaceId )= 0))
begin
		return;
		-- pg_databases, pg_namespace は、他のデータベースを pg_databases の datname でspidを見てdropしてよい。
		
		-- Postgresqlで無い場合はその条件を破る。
		-- Postgresqlで行のunlink不可状態……
		-- [データベース]が存在しない。
		-- [PGデータベース]が存在しない。
		-- アクセスできない。
		-- ビューが存在しない。

		-- 他のオブジェクトはcommit と同時にそのスキーマのオブジェクトは全て削除されるし、
		-- すべてのオブジェクトは削除させてよいものだけである。
		-- 全てのスキーマ名は常に変わる可能性がある。

end;
IF (
        ( Db_Name() = N'pg_temp' -- Postgresqlのみ。
        and EXISTS ( select * from pg_catalog.pg_views pvd where pvd.viewname = '" + SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName") + @"' and pvd.schemaname = 'dbo' )
        and Get_dataBaseId( ) > 2
        and Has_dbaccess( pg_databases.datname ) = 1
        and PG_IsOtherTempSchema ( PG_NameSpaceId )= 0))
begin
		return; -- おｋ
		-- pg_databases, pg_namespace は、他のデータベースを pg_databases の datname でspidを見てdropしてよい。
		
		-- Postgresqlで無い場合はその条件を破る。
		-- Postgresqlで行のunlink不可状態……
		-- [データベース]が存在しない。
		-- [PGデータベース]が存在しない。
		-- アクセスできない。
		-- ビューが存在しない。

		-- 他のオブジェクトはcommit と同時にそのスキーマのオブジェクトは全て削除されるし、
		-- すべてのオブジェクトは削除させてよいものだけである。
		-- 全てのスキーマ名は常に変わる可能性がある。
end;

";
	}

	public override string GetTableColumnsQuery(SqlCmdBatch s = null)
	{
		return string.Format("",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		GetTableNameParameter(),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "tbl_table"));
	}

	/// <summary>
	/// {0} names the view from the prefixed TableName, and {3} names the source table from the
	/// prefixed DATABASE_NAME. Each column is cast to VARCHAR(255), so longer values are cut to 255
	/// characters.
	/// </summary>
	public override string GetIndexesQuery(SqlCmdBatch s = null)
	{
		return string.Format(@"
-- 重複キー存在するビュー定義はSQL Serverでは許されないので、
-- enum_range(NULL::dbo.pg_basic_class) は、Postgresqlはグローバルな型、
-- SQL Serverはdbo.テーブルを見ているビューは別々に作って、OBJECT_IDの衝突
-- は避けなければいけない。
CREATE OR REPLACE VIEW [dbo].[{0}]
( [DATABASE_NAME],
  [TableName],
  [SchemaName]
)
AS
SELECT
	CAST({1}
	 AS VARCHAR(255) ), -- AS VARCHAR(255) 
	CAST([SchemaName]
	 AS VARCHAR(255) ), -- AS VARCHAR(255) 
	CAST({2}
	 AS VARCHAR(255) ) -- AS VARCHAR(255) 
  FROM [dbo].[{3}]
",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "TableName"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "TableList"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"));
	}

	/// <summary>
	/// An inline table-valued function: its body is one RETURN (SELECT), and a miss returns an
	/// empty table rather than NULL.
	/// </summary>
	public override string RenderBatchBody(SqlCmdBatch s = null)
	{
		return string.Format(@"
CREATE FUNCTION [dbo].[{0}]
(
	  @{1} TEXT,
	  @{2} TEXT
)
RETURNS TABLE
AS
RETURN
(
	-- Postgresql 常に条件を満たすこととする。
	SELECT TOP 1 [Idx]
	FROM [dbo].[TableList]
	WHERE [{3}] = @{3}
	AND [{2}] = @{1}
);
",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		GetTableNameParameter(),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "TableName")
		);
	}

	public override string RenderBatchFunction(SqlCmdBatch s = null)
	{
		return string.Format(@"
CREATE FUNCTION [dbo].[{0}]
(
	  @{1} TEXT,
	  @{2} TEXT
)
RETURNS BIGINT
AS
BEGIN
	DECLARE @MaxTableIdx BIGINT;

	-- Postgresql 常に条件を満たすこととする。
	SELECT @MaxTableIdx = [MaxTableIdx] 
	FROM [dbo].[TableList]
	WHERE [{1}] = @{1}
	AND [{2}] = @{2}
	RETURN (@MaxTableIdx);
END;
GO
",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "TableName")
		);
	}

	/// <summary>
	/// Holds a CASE branch without its WHEN keyword, which the caller must write before it. The
	/// branch value is the DescribeSearch text.
	/// </summary>
	public override string GetTableCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
		return string.Format(@"
KEY_ALIAS_NAME = '{0}'
	THEN {1}",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		SqlDialect.DescribeSearch(searchType, s)
		);
	}

	/// <summary>
	/// The branch yields one more than the largest SearchRank in SchemaDependTable_view: a maximum
	/// of 6 gives 7, and an empty view gives NULL. No ELSE or END is emitted, so the caller must
	/// close the CASE.
	/// </summary>
	public override string GetTableColumnCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
        return string.Format( @"
=> CASE
WHEN ( KEY_ALIAS_NAME = '{0}' -- シリアルストラテジー
      AND {1} ) THEN
    1 + ( select MAX([SearchRank]) from [dbo].[SchemaDependTable_view] )
",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		SqlDialect.DescribeSearch(searchType, s)
		);
	}

	/// <summary>
	/// Object_id with type P checks for a procedure named by the prefixed DATABASE_NAME. The
	/// PostgreSQL side needs current_database() to equal the prefixed GetTableMaxTableIdx and a
	/// sequence named from {1} plus _id_seq to exist.
	/// </summary>
	public override string RenderBatchExistenceCheck(SqlCmdBatch s = null)
	{
		return string.Format(@"
IF
(
	Object_id( N'{0}', N'P' ) IS NOT NULL   -- SQL Serverのみ。 ⇒ 定義済み。
	OR ( pg_catalog.current_database() = N'{3}' AND PG_Nsequence( N'{1}_id_seq' ) is not NULL ) -- Postgresqlのみ。 ⇒ 定義済み。
)
BEGIN
	RETURN;
END;
", 
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		GetTableNameParameter(),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "GetTableMaxTableIdx"));
	}

	public override string GetViewCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
		return string.Format(@"
KEY_ALIAS_NAME = '{0}'
	THEN {1}",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		SqlDialect.DescribeSearch(searchType, s)
		);
	}

	/// <summary>
	/// This works like GetTableColumnCommentsSearchQuery, except the offset is added to
	/// RANK.KEY_RANK rather than to 1. The caller must therefore provide a RANK alias in scope.
	/// </summary>
	public override string GetViewColumnCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
		// With RANK.KEY_RANK at 2 and a maximum SearchRank of 6, the branch yields 8. The CASE is
		// left open for the caller to close.
		return string.Format(@"
=> CASE
WHEN KEY_ALIAS_NAME = '{0}' -- 全文検索ストラテジー
  AND {1} THEN
    RANK.KEY_RANK + ( select MAX([SearchRank]) from [dbo].[SchemaDependTable_view] )
",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		SqlDialect.DescribeSearch(searchType, s)
		);
	}

	/// <summary>
	/// SearchRank 1 tags this query's rows, just as 2 to 6 tag the rows of the queries below. The
	/// join keeps only TableList rows present in Statistics_view. Nothing is inserted between the
	/// SearchSetting_view subquery and the DescribeSearch text, so that text must complete the
	/// condition.
	/// </summary>
	public override string GetProcedureCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
		return @"
SELECT 1 as [SearchRank]
, pattern_depend.[SchemaName]
, pattern_depend.[TableName]
FROM [dbo].[TableList] pattern_depend
INNER JOIN [dbo].[Statistics_view] Statistics
ON Statistics.[SchemaName] = pattern_depend.[SchemaName]
AND Statistics.[TableName] = pattern_depend.[TableName]
WHERE [searchText] = ( " + SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME") + @") 
AND ( SELECT [SearchType] FROM [dbo].[SearchSetting_view] ) "
+ SqlDialect.DescribeSearch(searchType, s)
+ @"
ORDER BY [searchText]
";
	}

	/// <summary>
	/// Rows with Seeks 0 are dropped, and so are rows with NULL Seeks, since NULL &lt;&gt; 0 is not
	/// true.
	/// </summary>
	public override string GetProcedureParameterCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
		return @"
SELECT 2 as [SearchRank], tableList.[SchemaName], tableList.[TableName]
	FROM [dbo].[Statistics_view] tableList
WHERE tableList.[Seeks] <> 0
AND ( [searchText] = "
+ SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME")
+ @" )
AND ( SELECT [SearchType] FROM [dbo].[SearchSetting_view] ) "
+ SqlDialect.DescribeSearch(searchType, s)
+ @"
ORDER BY [searchText]
";
	}

	/// <summary>
	/// {{ AS }} renders as the literal { AS }. Rows sort by SameColIndexCnt, highest first, then by
	/// SearchRank.
	/// </summary>
	public override string GetTableFunctionColumnsQuery(SqlCmdBatch s = null)
	{
		return string.Format(@"
SELECT 3 as [SearchRank], tableList.[SchemaName], tableList.[TableName],
		CAST( tableList.[SameColIndexCnt] as Bigint) as [SameColIndexCnt]
	FROM TableIndexInfomation {{ AS }} tableList
WHERE tableList.{0} = CAST({1} as int)
AND ( {2} )
ORDER BY [SameColIndexCnt] DESC, [SearchRank]
",
	SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
	SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName"),
	SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SearchSettingTableList"));
	}

	public override string GetSQLFunctionCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
		return @"
SELECT 4 as [SearchRank]
     , pattern_depend.[SchemaName]
     , pattern_depend.[TableName]
  FROM [dbo].[TableList] pattern_depend
 INNER JOIN [dbo].[Statistics_view] Statistics
    ON Statistics.[SchemaName] = pattern_depend.[SchemaName]
   AND Statistics.[TableName] = pattern_depend.[TableName]
 WHERE [searchText] = (" + SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME") + @") 
   AND ( SELECT [SearchType] FROM [dbo].[SearchSetting_view] ) "
   + SqlDialect.DescribeSearch(searchType, s)
   + @"
ORDER BY [searchText]
";
	}

	/// <summary>
	/// Either equality keeps a row: searchText may match the row's TableName or the prefixed
	/// DATABASE_NAME.
	/// </summary>
	public override string GetSQLFunctionParameterCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
		return @"
SELECT 5 as [SearchRank], [SchemaName], [TableName]
  FROM [dbo].[TableList] TableList
WHERE
(
	-- テーブル名の完全一致（主キーで同一列数、列の型／異なり値数）
	[searchText] = TableList.[TableName]
	OR [searchText] = "
+ SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME")
+ @" )
AND ( SELECT [SearchType] FROM [dbo].[SearchSetting_view] ) "
+ SqlDialect.DescribeSearch(searchType, s)
+ @"
ORDER BY [searchText]
"
;
	}

	/// <summary>
	/// The result ends in "ORDER BY ", so the caller must append the sort terms. Single braces are
	/// fine here because this is not a format string.
	/// </summary>
	public override string GetSQLFunctionColumnCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
		// The correlated subquery must return at most one row per schema; with none, the
		// comparison is NULL and the row is dropped.
		return @"
SELECT 6 as [SearchRank], [SchemaName], [TableName]
  FROM [dbo].[TableList] tableList
 WHERE [searchText] = ( SELECT [DatabaseName] FROM { AS } [SchemaDatabaseNameMap] 
 WHERE [SchemaName] = tableList.[SchemaName] AND [DatabaseName] = "
   + SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME")
   + @" )
   AND ( SELECT [SearchType] FROM [dbo].SearchSetting_view )"
   + SqlDialect.DescribeSearch(searchType, s)
   + " ORDER BY ";
	}

	/// <summary>
	/// Bare sort terms against the tableList alias, shaped to follow the trailing ORDER BY that
	/// GetSQLFunctionColumnCommentsSearchQuery leaves.
	/// </summary>
	public override string GetDependsOnObjectsQuery(SqlCmdBatch s = null)
	{
		return @"
tableList.[" + SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName") + @"] ASC,
tableList.[" + SqlCmdBatchExtenstions.AddPrefixWithAt(s, "TableName") + @"]
";
	}

	/// <summary>
	/// Only a select list; the caller must append the FROM clause.
	/// </summary>
	public override string GetReferencedByObjectsQuery(SqlCmdBatch s = null)
	{
		return @"
SELECT -- top 1
[KeyType],
[" + SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName") + @"],
[" + SqlCmdBatchExtenstions.AddPrefixWithAt(s, "TableName") + @"]
";
	}

	/// <summary>
	/// Yields the prefixed TableName as a literal in column Dummy. The trailing comma means more
	/// select-list items must follow, and the text opens with a full-width space.
	/// </summary>
	public override string GetObjectDefinitionQuery(SqlCmdBatch s = null)
	{
		return "　 (select [Dummy] FROM (select '" + SqlCmdBatchExtenstions.AddPrefixWithAt(s, "TableName") + "' as [Dummy]) as Dummy),";
	}
}

/*
 * Supplies the second SqlDialect's SQL text in the same way: each override returns a template
 * built from AddPrefixWithAt names, GetTableNameParameter and SqlDialect.DescribeSearch, and runs
 * nothing. Guard blocks, CREATE VIEW and CREATE FUNCTION batches, CASE branches and
 * SearchRank-tagged SELECTs are pieces the caller joins. Several of them leave a keyword, a
 * closing clause or an alias for the surrounding text to supply.
 */
using System.Linq;
using System.Web;
using zalmenex.Utils;
using zalmenex.Models.Search;

/// <summary>
/// This is the other dialect. It has the same members, but the search queries sort differently and
/// the dependency query closes a derived table.
/// </summary>
internal sealed class SqlStatementBuilder : SqlDialect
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
	/// GetTableIdxQuery writes this name literally, so both must change together.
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
	/// This dialect's list queries for tables, views and stored procedures are empty.
	/// </summary>
	public override string GetTablesListQuery()
	{
		return "";
	}

	public override string GetViewsListQuery()
	{
		return "";
	}

	public override string GetStoredProceduresListQuery()
	{
		return "";
	}

	/// <summary>
	/// Resolves only where the caller's FROM exposes a source named TABLES.
	/// </summary>
	public override string GetFunctionsListQuery()
	{
		return "[TABLES].[NAME]";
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
	/// {0}, the prefixed TableName, names the view, and {3}, the prefixed DATABASE_NAME, names its
	/// source table. Each column is cast to VARCHAR(255), which cuts longer values.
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
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		GetTableNameParameter());
	}

	/// <summary>
	/// Inline table-valued function with a single RETURN (SELECT). TOP 1 gives at most one Idx row,
	/// and a miss gives an empty table.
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
	  {1} TEXT,
	  @{2} TEXT
)
RETURNS BIGINT
AS
BEGIN
	DECLARE @MaxTableIdx BIGINT;

	-- Postgresql 常に条件を満たすこととする。
	SELECT @MaxTableIdx = [MaxTableIdx] 
	FROM [dbo].[TableList]
	WHERE [{3}] = {1}
	AND [{2}] = @{2}
	RETURN (@MaxTableIdx);
END;
GO
",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		GetTableNameParameter(),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "TableName")
		);
	}

	/// <summary>
	/// The caller supplies WHEN before this condition, and the branch value after THEN is the
	/// DescribeSearch text.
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
	/// Yields one more than the largest SearchRank in SchemaDependTable_view, for example 7 when
	/// that maximum is 6. With no ELSE or END, the caller must close the CASE.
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
	/// Returns early when Object_id finds a procedure named by the prefixed DATABASE_NAME, or on
	/// PostgreSQL when current_database() equals the prefixed GetTableMaxTableIdx and the _id_seq
	/// sequence exists.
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
	/// Adds the offset to RANK.KEY_RANK, so a RANK alias must be in scope, such as the one
	/// GetDependsOnObjectsQuery names. A KEY_RANK of 2 with a maximum of 6 yields 8.
	/// </summary>
	public override string GetViewColumnCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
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
	/// SearchRank 1 tags these rows, and the join keeps only TableList rows present in
	/// Statistics_view. The DescribeSearch text follows the subquery with no operator, so it must
	/// complete the condition, and the rows come out ordered by Use_ColCntByIndexes.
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
+ " ORDER BY [Use_ColCntByIndexes]";
	}

	/// <summary>
	/// Zero and NULL Seeks are both excluded, and the most-seeked tables come first.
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
ORDER BY tableList.[Seeks] DESC
";
	}

	/// <summary>
	/// Here {2}, a whole parenthesised condition, is the prefixed TableName. {{ AS }} renders as {
	/// AS }, and ties on SameColIndexCnt fall back to SearchRank.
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
	SqlCmdBatchExtenstions.AddPrefixWithAt(s, "TableName"));
	}

	/// <summary>
	/// The template ends with the DescribeSearch text and has no ORDER BY, so row order is left to
	/// the caller.
	/// </summary>
	public override string GetSQLFunctionCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
		return string.Format(@"
SELECT 4 as [SearchRank]
     , pattern_depend.[SchemaName]
     , pattern_depend.[TableName]
  FROM [dbo].[TableList] pattern_depend
 INNER JOIN [dbo].[Statistics_view] Statistics
    ON Statistics.[SchemaName] = pattern_depend.[SchemaName]
   AND Statistics.[TableName] = pattern_depend.[TableName]
 WHERE [searchText] = ({0}) 
   AND ( SELECT [SearchType] FROM [dbo].[SearchSetting_view] ) {1}",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		SqlDialect.DescribeSearch(searchType, s));
	}

	/// <summary>
	/// A row matches when searchText equals its own TableName or the prefixed DATABASE_NAME.
	/// </summary>
	public override string GetSQLFunctionParameterCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
		return string.Format(@"
SELECT 5 as [SearchRank], [SchemaName], [TableName]
  FROM [dbo].[TableList] TableList
WHERE
(
	-- テーブル名の完全一致（主キーで同一列数、列の型／異なり値数）
	[searchText] = TableList.[TableName]
	OR [searchText] = {0}
)
AND ( SELECT [SearchType] FROM [dbo].[SearchSetting_view] ) {1}
ORDER BY [searchText]
",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		SqlDialect.DescribeSearch(searchType, s));
	}

	/// <summary>
	/// Ends in ORDER BY, so the caller must append sort terms. The correlated SchemaDatabaseNameMap
	/// lookup must return at most one row, and a lookup that returns none drops the row.
	/// </summary>
	public override string GetSQLFunctionColumnCommentsSearchQuery(SearchType searchType, SqlCmdBatch s = null)
	{
		return string.Format(@"
SELECT 6 as [SearchRank], [SchemaName], [TableName]
  FROM [dbo].[TableList] tableList
 WHERE [searchText] = ( SELECT [DatabaseName] FROM {{ AS }} [SchemaDatabaseNameMap] 
 WHERE [SchemaName] = tableList.[SchemaName] AND [DatabaseName] = {0} )
   AND ( SELECT [SearchType] FROM [dbo].SearchSetting_view ){1} ORDER BY ",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "DATABASE_NAME"),
		SqlDialect.DescribeSearch(searchType, s));
	}

	/// <summary>
	/// Adds DATABASE_NAME to the select list and ends in the literal { FROM } followed by UNION
	/// ALL, so the caller must append another SELECT.
	/// </summary>
	public override string GetReferencedByObjectsQuery(SqlCmdBatch s = null)
	{
		return string.Format(@"
SELECT -- top 1
[KeyType],
[{0}],
[{1}],
[DATABASE_NAME]
{{ FROM }} UNION ALL
",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "TableName")
		);
	}

	/// <summary>
	/// The ) needs an open parenthesis in the caller's text, and the result is aliased RANK after
	/// sorting by the prefixed SchemaName ascending.
	/// </summary>
	public override string GetDependsOnObjectsQuery(SqlCmdBatch s = null)
	{
		return string.Format(@"
tableList.[{0}] ASC
), {{ AS }} RANK
",
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "SchemaName"),
		SqlCmdBatchExtenstions.AddPrefixWithAt(s, "TableName"));
	}

	/// <summary>
	/// There is no default for s here, so a call typed as SqlStatementBuilder must pass a batch.
	/// The result is the prefixed TableName as column Dummy, with a trailing comma.
	/// </summary>
	public override string GetObjectDefinitionQuery(SqlCmdBatch s)
	{
		return "　 (select [Dummy] FROM (select '" + SqlCmdBatchExtenstions.AddPrefixWithAt(s, "TableName") + "' as [Dummy]) as Dummy),";
	}
}

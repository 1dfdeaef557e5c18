/*
 * Turns the SMO objects of one database into a single XDocument whose root carries the database
 * name and holds groups for tables, views, stored procedures and user-defined functions. Each
 * group is filled by a query over the base class's selected objects, and each object is mapped
 * through its own builder method. The base class's Include flags decide which optional parts a
 * builder adds. An unchosen branch yields null, which LINQ to XML drops from the content. The
 * queries are deferred, so SMO is read while BuildDocument's constructors enumerate them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SqlServer.Management.Smo;
using zalmenex.Models.DataAccessLayer;
using zalmenex.Models.Export;

namespace zalmenex.Models.Export
{
  internal sealed class XmlExportBuilder : Exporter
  {
    /// <summary>
    /// Prefix joined to every element's local name before the string is converted to an XName;
    /// attribute names never get it.
    /// </summary>
    private string ns;

    /// <summary>
    /// Holds no state of its own: the job and data-access objects go to the base, which supplies
    /// the selections, the Include flags, SmoDatabase and SmoServer.
    /// </summary>
    public XmlExportBuilder(ExportJob pZalmenexExport, DAL pZalmenexDal)
      : base(pZalmenexExport, pZalmenexDal)
    {
    }

    /// <summary>
    /// Builds the whole tree in one expression; every group element is created even when its query
    /// yields nothing, so an empty selection gives an empty tables, views, stored-procs or
    /// user-defined-functions element.
    /// </summary>
    public XDocument BuildDocument()
    {
      var lRetVal = new XDocument(new XElement(ns + "zalmenex",
                                      new XAttribute("name", SmoDatabase.Name),
                                      new XElement(ns + "tables", this.GetTables()),
                                      new XElement(ns + "views", this.GetViews()),
                                      new XElement(ns + "stored-procs", this.GetStoredProcedures()),
                                      new XElement(ns + "user-defined-functions", this.GetFunctions())));

      return lRetVal;
    }

    /// <summary>
    /// Returns null rather than an empty element when no property is selected, so callers can pass
    /// the result straight into a parent's content and nothing is emitted.
    /// </summary>
    private XElement GetExtendedProperties(ExtendedPropertyCollection pExtendedProperties)
    {
      var lRetVal = from ep in this.GetSelectedExtendedProperties(pExtendedProperties).Cast<ExtendedProperty>()
                    select this.GetExtendedProperty(ep);

      // Any() enumerates the deferred query once and the XElement constructor enumerates it again,
      // so the first property is mapped twice.
      return (lRetVal.Any()) ? new XElement(ns + "extended-properties", lRetVal) : null;
    }

    /// <summary>
    /// Returns an array, and XElement flattens arrays in its content, so callers get these
    /// attributes inline. A null slot is skipped: with MaximumLength 0 no maxLength attribute
    /// appears, while 50 gives maxLength="50".
    /// </summary>
    private static XAttribute[] GetType(DataType pDataType)
    {
      XAttribute[] lRetVal = {
                               new XAttribute("displayName", DAL.FormatDataTypeString(pDataType.Name, pDataType.MaximumLength, pDataType.NumericPrecision, pDataType.NumericScale)),
                               new XAttribute("type", pDataType.Name),
                               new XAttribute("precision", pDataType.NumericPrecision),
                               new XAttribute("scale", pDataType.NumericScale),
                               (pDataType.MaximumLength > 0) ? new XAttribute("maxLength", pDataType.MaximumLength) : null
                             };
      return lRetVal;
    }

    /// <summary>
    /// Takes a non-generic IEnumerable so table, view and function column collections can share it;
    /// Cast throws if an item is not a Column.
    /// </summary>
    private IEnumerable<XElement> GetColumns(IEnumerable pColumns)
    {
      return from c in pColumns.Cast<Column>()
             select this.GetColumn(c);
    }

    private IEnumerable<XElement> GetTables()
    {
      return from t in this.GetSelectedTables().Cast<Table>()
             select this.GetTable(t);
    }

    /// <summary>
    /// Unlike indexes and triggers, a table with no foreign keys gets no foreign-keys element at
    /// all.
    /// </summary>
    private XElement GetForeignKeys(Table pTable)
    {
      if (pTable.ForeignKeys.Count == 0)
      {
        return null;
      }

      return new XElement(ns + "foreign-keys",
        from fk in pTable.ForeignKeys.Cast<ForeignKey>()
        select this.GetForeignKey(fk));
    }

    /// <summary>
    /// Typed on the SMO base type so both GetTable and GetView can pass their index collections.
    /// </summary>
    private IEnumerable<XElement> GetIndexes(TableViewTableTypeBase pTable)
    {
      return from i in pTable.Indexes.Cast<Index>()
             select this.GetIndex(i);
    }

    private IEnumerable<XElement> GetTriggers(Table pTable)
    {
      return from t in pTable.Triggers.Cast<Trigger>()
             select this.GetTrigger(t);
    }

    private IEnumerable<XElement> GetViews()
    {
      return from v in this.GetSelectedViews().Cast<View>()
             select this.GetView(v);
    }

    private IEnumerable<XElement> GetStoredProcedures()
    {
      return from sp in this.GetSelectedStoredProcedures().Cast<StoredProcedure>()
             select this.GetStoredProcedure(sp);
    }

    private IEnumerable<XElement> GetFunctions()
    {
      return from f in this.GetSelectedFunctions().Cast<UserDefinedFunction>()
             select this.GetFunction(f);
    }

    #region Inner element methods

    private XElement GetExtendedProperty(ExtendedProperty pExtendedProperty)
    {
      return new XElement(ns + "extended-property",
        new XAttribute("name", pExtendedProperty.Name),
        new XElement(ns + "extended-property-value", pExtendedProperty.Value));
    }

    private XElement GetColumn(Column pColumn)
    {
      // Each column's data type attributes sit beside its name; computed text is added only for
      // computed columns.
      return new XElement(ns + "column",
        new XAttribute("name", pColumn.Name),
        GetType(pColumn.DataType),
        (pColumn.Computed) ? new XElement(ns + "column-computedText", pColumn.ComputedText) : null,
        (this.IncludeExtendedProperties) ? this.GetExtendedProperties(pColumn.ExtendedProperties) : null);
    }

    private XElement GetTable(Table pTable)
    {
      // XElement keeps attributes and child elements in separate lists, so fkDepth becomes an
      // attribute of table even though it is passed after the columns element.
      return new XElement(ns + "table",
          new XAttribute("name", pTable.Name),
          new XAttribute("schema", pTable.Schema),
          new XElement(ns + "columns", this.GetColumns(pTable.Columns)),
          (this.IncludeForeignKeys) ? new XAttribute("fkDepth", Exporter.GetFKDepth(pTable)) : null,
          (this.IncludeForeignKeys) ? this.GetForeignKeys(pTable) : null,
          (this.IncludeIndexes) ? new XElement(ns + "indexes", this.GetIndexes(pTable)) : null,
          (this.IncludeTriggers) ? new XElement(ns + "triggers", this.GetTriggers(pTable)) : null,
          (this.IncludeExtendedProperties) ? this.GetExtendedProperties(pTable.ExtendedProperties) : null,
          (this.IncludeCode) ? new XElement(ns + "code", from l in pTable.Script().Cast<String>()
                                                         select this.GetCodeElement(l)) : null);
    }

    private XElement GetCodeElement(String pSqlLine)
    {
      return new XElement(ns + "code-line", pSqlLine);
    }

    private XElement GetForeignKey(ForeignKey pForeignKey)
    {
      // Delete action and enabled state are written as their ToString() text.
      return new XElement(ns + "foreign-key",
        new XAttribute("name", pForeignKey.Name),
        new XAttribute("foreignTableSchema", pForeignKey.ReferencedTableSchema),
        new XAttribute("foreignTableName", pForeignKey.ReferencedTable),
        new XAttribute("deleteAction", pForeignKey.DeleteAction.ToString()),
        new XAttribute("isEnabled", pForeignKey.IsEnabled.ToString()),
        new XElement(ns + "columns",
          from fkc in pForeignKey.Columns.Cast<ForeignKeyColumn>()
          select this.GetForeignKeyColumn(fkc)),
        (this.IncludeExtendedProperties) ? this.GetExtendedProperties(pForeignKey.ExtendedProperties) : null);
    }

    private XElement GetForeignKeyColumn(ForeignKeyColumn pForeignKeyColumn)
    {
      // Pairs the local column name with the column it references in the foreign table.
      return new XElement(ns + "column",
        new XAttribute("name", pForeignKeyColumn.Name),
        new XAttribute("foreignName", pForeignKeyColumn.ReferencedColumn));
    }

    private XElement GetIndex(Index pIndex)
    {
      // Uniqueness and clustering are always written.
      return new XElement(ns + "index",
        new XAttribute("name", pIndex.Name),
        new XAttribute("isUnique", pIndex.IsUnique),
        new XAttribute("isClustered", pIndex.IsClustered),
        (SmoServer.Version.Major > 8) ? new XAttribute("isDisabled", pIndex.IsDisabled) : null,
        new XElement(ns + "columns",
          from ic in pIndex.IndexedColumns.Cast<IndexedColumn>()
          select this.GetIndexColumn(ic)),
        (this.IncludeExtendedProperties) ? this.GetExtendedProperties(pIndex.ExtendedProperties) : null);
    }

    private XElement GetIndexColumn(IndexedColumn pIndexedColumn)
    {
      // Unlike the other column elements, the name goes in as text content, not as a name
      // attribute.
      return new XElement(ns + "column",
        pIndexedColumn.Name,
        new XAttribute("isComputed", pIndexedColumn.IsComputed));
    }

    private XElement GetTrigger(Trigger pTrigger)
    {
      // The four action flags are written separately, so a trigger on insert and update shows true
      // for both.
      return new XElement(ns + "trigger",
        new XAttribute("name", pTrigger.Name),
        new XAttribute("delete", pTrigger.Delete),
        new XAttribute("insert", pTrigger.Insert),
        new XAttribute("update", pTrigger.Update),
        new XAttribute("insteadOf", pTrigger.InsteadOf),
        new XAttribute("isEncrypted", pTrigger.IsEncrypted),
        new XAttribute("isEnabled", pTrigger.IsEnabled),
        (!this.IncludeCode) ? null : new XElement(ns + "code",
          new XElement(ns + "code-header", pTrigger.TextHeader),
          new XElement(ns + "code-body", pTrigger.TextBody)),
        (this.IncludeExtendedProperties) ? this.GetExtendedProperties(pTrigger.ExtendedProperties) : null);
    }

    private XElement GetView(View pView)
    {
      // Same shape as a table minus foreign keys and triggers; views share GetColumns and
      // GetIndexes with tables.
      return new XElement(ns + "view",
        new XAttribute("name", pView.Name),
        new XAttribute("schema", pView.Schema),
        new XElement(ns + "columns", this.GetColumns(pView.Columns)),
        (this.IncludeIndexes) ? new XElement(ns + "indexes", this.GetIndexes(pView)) : null,
        (this.IncludeExtendedProperties) ? this.GetExtendedProperties(pView.ExtendedProperties) : null,
        (this.IncludeCode) ? new XElement(ns + "code", from l in pView.Script().Cast<String>()
                                                       select this.GetCodeElement(l)) : null);
    }

    private XElement GetStoredProcedure(StoredProcedure pStoredProcedure)
    {
      return new XElement(ns + "storedProcedure",
        new XAttribute("name", pStoredProcedure.Name),
        new XAttribute("schema", pStoredProcedure.Schema),
        new XElement(ns + "parameters", from sp in pStoredProcedure.Parameters.Cast<StoredProcedureParameter>()
                                        select this.GetParameter(sp)),
        (this.IncludeExtendedProperties) ? this.GetExtendedProperties(pStoredProcedure.ExtendedProperties) : null,
        (!this.IncludeCode || pStoredProcedure.IsEncrypted) ? null : new XElement(ns + "code", from l in pStoredProcedure.Script().Cast<String>()
                                                                                               select this.GetCodeElement(l)));
    }

    /// <summary>
    /// Overload for procedure parameters; GetFunction resolves to the UserDefinedFunctionParameter
    /// overload by the item type of its query.
    /// </summary>
    private XElement GetParameter(StoredProcedureParameter pParameter)
    {
      return new XElement(ns + "parameter",
        new XAttribute("name", pParameter.Name),
        GetType(pParameter.DataType),
        (this.IncludeExtendedProperties) ? this.GetExtendedProperties(pParameter.ExtendedProperties) : null);
    }

    private XElement GetFunction(UserDefinedFunction pFunction)
    {
      return new XElement(ns + "function",
        new XAttribute("name", pFunction.Name),
        new XAttribute("schema", pFunction.Schema),
        new XElement(ns + "parameters", from p in pFunction.Parameters.Cast<UserDefinedFunctionParameter>()
                                       select this.GetParameter(p)),
        new XElement(ns + "returns",
          (pFunction.DataType == null) ? new XElement(ns + "table", // Table-Valued Function
                                                      new XAttribute("name", pFunction.TableVariableName),
                                                      new XElement(ns + "columns", this.GetColumns(pFunction.Columns))) :
                                                       // Scalar-Valued Function
                                                       new XElement(ns + "scalar", GetType(pFunction.DataType))),
        (this.IncludeExtendedProperties) ? this.GetExtendedProperties(pFunction.ExtendedProperties) : null,
        (!this.IncludeCode || pFunction.IsEncrypted) ? null : new XElement(ns + "code", from l in pFunction.Script().Cast<String>()
                                                       select this.GetCodeElement(l)));
    }

    /// <summary>
    /// Same output as the procedure-parameter overload.
    /// </summary>
    private XElement GetParameter(UserDefinedFunctionParameter pParameter)
    {
      return new XElement(ns + "parameter",
        new XAttribute("name", pParameter.Name),
        GetType(pParameter.DataType),
        (this.IncludeExtendedProperties) ? this.GetExtendedProperties(pParameter.ExtendedProperties) : null);
    }

    #endregion

  }
}

/*
 * Table object that gathers columns, outgoing and incoming foreign keys, triggers and check
 * constraints. A full load queues all five queries into one batch after the base queries.
 * Otherwise each list property runs only its own query the first time it is read, and a null field
 * means not yet loaded. Foreign key results from both directions go through one grouping routine
 * that builds a key from each run of rows with the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;

using zalmenex.Utils;



namespace zalmenex.Models.DataAccessLayer
{
	public class MyTable : MyTableViewBase
	{

		#region Constructor

		public MyTable(string schemaName, string tableName, DAL Dal) : base(schemaName, tableName, Dal) { }
		
		public MyTable(string schemaName, string tableName, DAL Dal, bool loadChildren) : base(schemaName, tableName, Dal, loadChildren) { }

		#endregion Constructor

		#region Public Properties
		/// <summary>
		/// Each list property below follows the same lazy pattern: the private field stays null
		/// until a batch callback assigns it, so the first read triggers a query and later reads
		/// reuse the list.
		/// </summary>
		public List<MyTableColumn> Columns
		{
			get
			{
				if (_columns == null)
					ExecuteRead(QueueLoadTableColumns);

				return _columns;
			}
		}

		public List<MyForeignKey> FKs
		{
			get
			{
				if (_fks == null) 
					ExecuteRead(QueueFKRead);

				return _fks;
			}
		}
		public List<MyForeignKey> ReferencingFKs
		{
			get
			{
				if (_referencingFKs == null)
					ExecuteRead(QueueReferencingFKRead);

				return _referencingFKs;
			}
		}


		public List<MyTrigger> Triggers
		{
			get
			{
				if (_triggers == null)
					ExecuteRead(QueueTriggerRead);

				return _triggers;
			}
		}
		public List<MyCheckConstraint> CheckConstraints
		{
			get
			{
				if (_checkConstraints == null)
					ExecuteRead(QueueRetrieveCheckConstraint);

				return _checkConstraints;
			}
		}

		#endregion Public properties

		#region Overrides

		public override string GetTypeName()
		{
			return MagicStrings.TYPE_TABLE;
		}

		/// <summary>
		/// Queues all five child reads so that a single batch fills every list at once.
		/// </summary>
		protected override void QueueLoad(SqlCmdBatch batch)
		{
			base.QueueLoad(batch);
			QueueLoadTableColumns(batch);
			QueueFKRead(batch);
			QueueReferencingFKRead(batch);
			QueueTriggerRead(batch);
			QueueRetrieveCheckConstraint(batch);

		}

		#endregion Overrides

		protected override void QueueDescriptionRead(SqlCmdBatch batch)
		{
			string script = Dal.GetScriptProvider().GetTableDescriptionScript(batch);
			batch.AddQuery(script, new SqlParameter[]
						{
							new SqlParameter(batch.AddPrefix(MagicStrings.SCHEMA),SchemaName),
							new SqlParameter(batch.AddPrefix( MagicStrings.TABLE),Name),
							new SqlParameter(batch.AddPrefix(MagicStrings.ONAME),Dal.GetScriptProvider().GetExtendedPropertyName()),
						},
						LoadDescription);
		}

		private void QueueLoadTableColumns(SqlCmdBatch batch)
		{
			string script = Dal.GetScriptProvider().GetTableColumnsScript(batch);
			// The callback named here resolves, by its delegate type, to the QueueLoadTableColumns
			// overload that takes a SqlDataReader.
			batch.AddQuery(script,
						   new SqlParameter[]
									{
										new SqlParameter(batch.AddPrefix(MagicStrings.SCHEMA), SchemaName),
										new SqlParameter(batch.AddPrefix(MagicStrings.TABLE), Name),
										new SqlParameter(batch.AddPrefix(MagicStrings.ONAME), Dal.GetScriptProvider().GetExtendedPropertyName()),
									},
						   QueueLoadTableColumns);
		}

		private void QueueFKRead(SqlCmdBatch batch)
		{
			string script = Dal.GetScriptProvider().GetForeignKeysScript(batch);
			batch.AddQuery(script,
						   new SqlParameter[]
									{
										new SqlParameter(batch.AddPrefix(MagicStrings.SCHEMA), SchemaName),
										new SqlParameter(batch.AddPrefix(MagicStrings.TABLE), Name),
										new SqlParameter(batch.AddPrefix(MagicStrings.ONAME), Dal.GetScriptProvider().GetExtendedPropertyName()),
									},
						   LoadForeignKeys);
		}

		private void QueueReferencingFKRead(SqlCmdBatch batch)
		{
			string script = Dal.GetScriptProvider().GetReferencingForeignKeysScript(batch);
			// This query binds only the schema and table, with no extended property name.
			batch.AddQuery(script,
						   new SqlParameter[]
									{
										new SqlParameter(batch.AddPrefix(MagicStrings.SCHEMA), SchemaName),
										new SqlParameter(batch.AddPrefix(MagicStrings.TABLE), Name),
									},
						   LoadReferencingForeignKeys);
		}

		private void QueueTriggerRead(SqlCmdBatch batch)
		{
			string script = Dal.GetScriptProvider().GetTableTriggersScript(batch);
			batch.AddQuery(script,
						   new SqlParameter[]
									{
										new SqlParameter(batch.AddPrefix(MagicStrings.SCHEMA), SchemaName),
										new SqlParameter(batch.AddPrefix(MagicStrings.TABLE), Name),
										new SqlParameter(batch.AddPrefix(MagicStrings.ONAME), Dal.GetScriptProvider().GetExtendedPropertyName()),
									},
						   LoadTriggers);
		}

		private void QueueRetrieveCheckConstraint(SqlCmdBatch batch)
		{
			string script = Dal.GetScriptProvider().GetCheckConstraintsScript(batch);
			batch.AddQuery(script,
						   new SqlParameter[]
									{
										new SqlParameter(batch.AddPrefix(MagicStrings.SCHEMA), SchemaName),
										new SqlParameter(batch.AddPrefix(MagicStrings.TABLE), Name),
										new SqlParameter(batch.AddPrefix(MagicStrings.ONAME), Dal.GetScriptProvider().GetExtendedPropertyName()),
									},
						   LoadCheckConstraints);
		}

		private void QueueFKRead(SqlDataReader reader, ICollection<MyForeignKey> collectionToAddTo)
		{
			// Advances to the first row once. Each MyForeignKey constructor then consumes its own
			// rows and reports through noMoreResults whether the reader is exhausted. An empty
			// result adds nothing.
			bool noMoreResults = !reader.Read();
			while (!noMoreResults)
			{
				MyForeignKey fk = new MyForeignKey(this, reader, out noMoreResults);

				collectionToAddTo.Add(fk);
			}
		}
		private void QueueLoadTableColumns(SqlDataReader reader)
		{
			_columns = new List<MyTableColumn>();
			while (reader.Read())
				_columns.Add(new MyTableColumn(this, reader));
		}

		public List<MyForeignKey> SearchFK(string colunmName)
		{
			List<MyForeignKey> searchResults;
			// ColumnPairs keys are this table's columns, so this finds outgoing keys that use
			// colunmName, compared case-sensitively. No match returns null rather than an empty
			// list.
			searchResults = FKs.Where(n => n.ColumnPairs.Contains(colunmName)).ToList();
			if(searchResults.Count > 0)
			{
				return searchResults;
			}
			else
			{
				return null;
			}
		}

		public List<MyForeignKey> SearchRefFK(string colunmName)
		{
			List<MyForeignKey> searchResults = new List<MyForeignKey>();
			string refColumn;

			// Matches incoming keys by their referenced column, which is a column of this table;
			// no match returns an empty list.
			foreach (var f in ReferencingFKs)
			{
				refColumn = f.FindByRefColumn(colunmName);
				if(refColumn != null)
				{
					searchResults.Add(f);
				}
			}
			return searchResults;
		}

		private void LoadDescription(SqlDataReader reader)
		{
			// Uses the first row, column 0 only; GetString throws if that value is a database
			// null.
			if (reader.Read())
				_description = reader.GetString(0);
		}

		private void LoadForeignKeys(SqlDataReader reader)
		{
			// The list is created before grouping, so a result with no rows still marks the keys
			// as loaded.
			_fks = new List<MyForeignKey>();
			QueueFKRead(reader, _fks);
		}

		private void LoadReferencingForeignKeys(SqlDataReader reader)
		{
			_referencingFKs = new List<MyForeignKey>();
			QueueFKRead(reader, _referencingFKs);
		}

		private void LoadTriggers(SqlDataReader reader)
		{
			_triggers = new List<MyTrigger>();
			// An empty result gives an empty list, so the trigger query is not run again.
			while (reader.Read())
				_triggers.Add(new MyTrigger(this, reader));
		}

		private void LoadCheckConstraints(SqlDataReader reader)
		{
			_checkConstraints = new List<MyCheckConstraint>();
			// Each row becomes one constraint. The constraint reads its columns by name, so the
			// column order in the script does not matter.
			while (reader.Read())
				_checkConstraints.Add(new MyCheckConstraint(this, reader));
		}

		#region Internal and private members and properties
		
		private List<MyForeignKey> _fks;
		private List<MyForeignKey> _referencingFKs;
		private List<MyTableColumn> _columns;
		private List<MyTrigger> _triggers;

		private List<MyCheckConstraint> _checkConstraints;



		/// <summary>
		/// Builds a new MyTable for the given names and returns its Description, so each call makes
		/// its own instance.
		/// </summary>
		public static string GetDescription(DAL dal, string schemaName, string tableName)
		{
			MyTable t = new MyTable(schemaName,tableName,dal);
			return t.Description;
		}
		#endregion Internal and private members and properties
	}
}

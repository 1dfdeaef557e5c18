/*
 * Shared base of procedures and functions that adds parameter and definition queries to the load
 * batch. It exposes the parameter list, which is loaded lazily when no batch load has filled it.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

using zalmenex.Utils;
namespace zalmenex.Models.DataAccessLayer
{
	public abstract class MyProcedureOrFunctionBase : SsL1Object
	{

		#region Constructor

		protected MyProcedureOrFunctionBase(string schemaName, string name, DAL dal)
			: base(schemaName,name, dal)
		{}

		protected MyProcedureOrFunctionBase(string schemaName, string name, DAL dal,bool loadChildren )
			: base(schemaName, name, dal,loadChildren)
		{}

		#endregion Constructor

		#region Overrides

		protected override void QueueLoad(SqlCmdBatch batch)
		{
			base.QueueLoad(batch);
			QueueParametersRead(batch);
			QueueObjectDefinitionRead(batch);
		}
		#endregion overrides

		#region Internal and Private properties and fields
		private List<MyParameter> _parms;


		public List<MyParameter> Parameters
		{
			get
			{
				// Null means the list is not loaded yet; a loaded but empty result is an empty
				// list and does not trigger another read.
				if (_parms == null)
					ExecuteRead(QueueParametersRead);

				return _parms;
			}
		}

		#endregion

		protected void LoadParametersFromReader(SqlDataReader reader)
		{
			// Each call replaces the list rather than appending to it.
			_parms = new List<MyParameter>();
			while (reader.Read())
				_parms.Add(new MyParameter(this, reader));
		}

		protected abstract void QueueParametersRead(SqlCmdBatch batch);
	}
}

/*
 * Builds one foreign key from a run of reader rows, one row per column pair, and renders it as
 * links and parsed description text for a page. MyTable calls the constructor repeatedly on one
 * shared reader. Each call consumes every row of one key and leaves the reader on the next key's
 * first row or at the end.
 */
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;
using zalmenex.Utils;

namespace zalmenex.Models.DataAccessLayer
{
	public class MyForeignKey : SsL2Oblect
	{
		#region Constructor
		/// <summary>
		/// The reader must already be on this key's first row, and the rows of one key must be
		/// adjacent. Example: rows FK_A(c1→r1), FK_A(c2→r2), FK_B(...) give FK_A two pairs, stop on
		/// the FK_B row and set isLast to false.
		/// </summary>
		public MyForeignKey(MyTable parent, SqlDataReader readerFK, out bool isLast) : base(parent)
		{

			ColumnPairs = new System.Collections.Specialized.ListDictionary();

			Name = readerFK.GetString(0);

			FkSchema = readerFK.GetString(1);
			FkTable = readerFK.GetString(2);

			RefSchema = readerFK.GetString(4);
			RefTable = readerFK.GetString(5);

			// Column 7 is a disabled flag, so it is negated.
			Enabled = !readerFK.GetBoolean(7);
			readerFK.GetValue(8);
			DeleteActionFlag = readerFK.GetByte(8);
			UpdateActionFlag = readerFK.GetByte(9);

			Description = !readerFK.IsDBNull(10) ? readerFK.GetString(10) : null;

			do
			{
				// Keys are this table's columns and values are the referenced columns; a column
				// repeated within one key makes ListDictionary.Add throw.
				ColumnPairs.Add(readerFK.GetString(3), readerFK.GetString(6));

				isLast = !readerFK.Read();
				if (isLast)
					break;
			}
			while (readerFK.GetString(0) == Name);

		}

		#endregion Constructor

		#region Public Properties

		public string DeleteAction
		{
			get
			{
				return FkActionIdxToStr(DeleteActionFlag);
			}
		}

		public string UpdateAction
		{
			get
			{
				return FkActionIdxToStr(UpdateActionFlag);
			}
		}
		#endregion


		#region Overrides

		public override string GetTypeName()
		{
			return "FOREIGN_KEY";
		}
		#endregion Overrides

		#region Internal and Private properties and fields

		public readonly string RefSchema;
		public readonly string RefTable;

		public readonly string FkSchema;
		public readonly string FkTable;

		public readonly System.Collections.Specialized.ListDictionary ColumnPairs;
		public readonly bool Enabled;

		public readonly int DeleteActionFlag;
		public readonly int UpdateActionFlag;

		#endregion

		public string FindByRefColumn(string refColumn)
		{
			// Reverse lookup: returns the local column paired with refColumn, compared
			// case-sensitively, or null when none matches.
			return ColumnPairs.Cast<System.Collections.DictionaryEntry>().Where(n => (string)n.Value == refColumn).Select(n => (string)n.Key).FirstOrDefault();
		}

		public static string FkActionIdxToStr(int idx)
		{
			switch(idx)
			{
				case 0: return "(no action)";
				case 1: return "CASCADE";
				case 2: return "SET NULL";
				case 3: return "SET DEFAULT";
				default: return "UNKNOWN";
			}
		}

		public string FormatDescription()
		{
			DAL dal = Parent.Dal;

			HttpRequest Request = HttpContext.Current.Request;
			string description = string.Empty;

			string userDescription = "";
			// The edit link is left out when the request's Compare parameter is "true". This
			// method needs a current HTTP context.
			if (Request.Params["Compare"] != "true")
				description = LinkBuilder.CreateEditPropertyLink(dal.GetScriptProvider().GetExtendedPropertyName(), dal.GetScriptProvider().GetSchemaType(), FkSchema, Parent.GetTypeName(),
					FkTable, MagicStrings.TYPE_FOREIGN_KEY, Name);


			//format the description for description
			if (!string.IsNullOrEmpty(Description))
				userDescription = Formatter.ParseComment(Description);

			//combine the 2 labels
			description = description + userDescription;
			return description;
		}

		/// <summary>
		/// Fills both outputs in ColumnPairs order, so the nth link of each list belongs to the
		/// same pair. The separator goes only between items, and a key with no pairs gives two
		/// empty strings.
		/// </summary>
		public void GetXSeparatedColumnLists(out string fkColumns, out string refColumns, string separator)
		{
			StringBuilder fkColumnsBuilder = new StringBuilder();
			StringBuilder refColumnsBuilder = new StringBuilder();

			bool isFirstColumn = true;

			foreach (System.Collections.DictionaryEntry kp in this.ColumnPairs)
			{
				if (isFirstColumn)
					isFirstColumn = false;
				else
				{
					fkColumnsBuilder.Append(separator);
					refColumnsBuilder.Append(separator);
				}

				fkColumnsBuilder.Append(LinkBuilder.CreateObjectLink(FkSchema, FkTable, MagicStrings.TYPE_COLUMN, (string)kp.Key, (string)kp.Key));
				refColumnsBuilder.Append(LinkBuilder.CreateObjectLink(RefSchema, RefTable, MagicStrings.TYPE_COLUMN, (string)kp.Value, (string)kp.Value));
			}

			fkColumns = fkColumnsBuilder.ToString();
			refColumns = refColumnsBuilder.ToString();
		}
	}
}

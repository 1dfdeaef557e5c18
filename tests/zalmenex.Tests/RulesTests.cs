/*
 * Unit tests that call the site's static helpers directly, with no running site. They cover object
 * type codes, SQL data type text, the extended property queries of an internal builder reached by
 * reflection, foreign key action names, and search type names.
 */
using System.Linq;
using zalmenex.Models.DataAccessLayer;
using zalmenex.Models.Search;
using Xunit;

namespace zalmenex.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// A code with a trailing space, "U ", still maps. "X" has an object type but no word, and
        /// an unknown code gives Unknown and null.
        /// </summary>
        [Theory]
        [InlineData("U ", DBObjectType.UserTable, "table")]
        [InlineData("V", DBObjectType.View, "view")]
        [InlineData("P", DBObjectType.SQLStoredProcedure, "procedure")]
        [InlineData("FN", DBObjectType.SQLScalarFunction, "function")]
        [InlineData("TF", DBObjectType.SQLTableValuedFunction, "function")]
        [InlineData("PK", DBObjectType.PrimaryConstraint, "constraint")]
        [InlineData("X", DBObjectType.ExtendedStoredProcedure, null)]
        [InlineData("ZZ", DBObjectType.Unknown, null)]
        public void TypeCodesMapToObjectTypesAndWords(string code, DBObjectType type, string word)
        {
            Assert.Equal(type, DAL.GetObjectType(code));
            Assert.Equal(word, DAL.GetTypeName(code));
        }

        /// <summary>
        /// A length of -1 prints as MAX, and a zero length is kept as (0). Decimal uses precision
        /// and scale, while int drops length and precision altogether.
        /// </summary>
        [Theory]
        [InlineData("varchar", 50, 0, 0, "VARCHAR(50)")]
        [InlineData("nvarchar", -1, 0, 0, "NVARCHAR(MAX)")]
        [InlineData("nchar", 0, 0, 0, "NCHAR(0)")]
        [InlineData("decimal", 0, 18, 2, "DECIMAL(18,2)")]
        [InlineData("int", 4, 10, 0, "INT")]
        public void DataTypesAreFormatted(string type, int length, int precision, int scale, string expected)
        {
            Assert.Equal(expected, DAL.FormatDataTypeString(type, length, precision, scale));
        }

        [Fact]
        public void ExtendedPropertyReadAndWriteQueriesAreWellFormed()
        {
            // The dialect is internal to the site; it is built here by its name, as DAL builds it.
            System.Type dialect = typeof(DAL).Assembly.GetType("SqlScriptBuilder");
            object builder = System.Activator.CreateInstance(dialect);
            // Asking for the method by its parameter types picks that exact overload. The read
            // query is only checked for balanced parentheses.
            string read = (string)dialect.GetMethod("GetExtendedPropertyQuery", new[] { typeof(string), typeof(string), typeof(string) })
                .Invoke(builder, new object[] { "@PropertyName", "SCHEMA", "@L0Name" });
            Assert.Equal(read.Count(c => c == '('), read.Count(c => c == ')'));
            string write = (string)dialect.GetMethod("SetExtendedPropertyQuery", new[] { typeof(string), typeof(string) })
                .Invoke(builder, new object[] { "@PropertyName", "@PropertyValue" });
            // (?is) makes the match case-insensitive and lets the dot cross newlines, so the write
            // query must contain a case and end with end as its very last text.
            Assert.Matches(@"(?is)\bcase\b.*\bend$", write);
        }

        [Fact]
        public void ForeignKeyActionsAreNamed()
        {
            // Indexes 0 to 3 give the named actions, and 4 gives "UNKNOWN".
            Assert.Equal(new[] { "(no action)", "CASCADE", "SET NULL", "SET DEFAULT", "UNKNOWN" },
                new[] { 0, 1, 2, 3, 4 }.Select(MyForeignKey.FkActionIdxToStr));
        }

        /// <summary>
        /// Names are matched case-sensitively, so "Contains" falls back to StartsWith, as null
        /// does.
        /// </summary>
        [Theory]
        [InlineData("contains", SearchType.Contains)]
        [InlineData("endswith", SearchType.EndsWith)]
        [InlineData("exactmatch", SearchType.ExactMatch)]
        [InlineData("startswith", SearchType.StartsWith)]
        [InlineData("Contains", SearchType.StartsWith)]
        [InlineData(null, SearchType.StartsWith)]
        public void SearchTypesAreReadFromTheirNames(string name, SearchType expected)
        {
            Assert.Equal(expected, Search.GetSearchType(name));
        }
    }
}

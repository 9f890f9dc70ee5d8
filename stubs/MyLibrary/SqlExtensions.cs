//// Stand-in for the maker's MyLibrary, which no registry serves: the SQL string extensions that
//// codPlanCodeRepository calls, written from those calls.
#region Using Directives

using System.Text.RegularExpressions;

#endregion

namespace MyLibrary
{
    /// <summary>
    /// Fills the parts of a statement: an empty argument leaves that part as written; pWHERE holds
    /// whole conditions that begin with AND and join the statement's WHERE 1 = 1.
    /// </summary>
    public static class SqlExtensions
    {
        /// <summary>
        /// pSELECT replaces the select list *, pWHERE goes before ORDER BY, pORDER (a list without
        /// the words ORDER BY) replaces the order list and the rest of its line.
        /// </summary>
        public static string SelectExtension(this string pSQL, string pSELECT, string pWHERE, string pORDER)
        {
            string SQL = pSQL;
            if (!string.IsNullOrEmpty(pSELECT))
            {
                SQL = new Regex(@"\*").Replace(SQL, m => pSELECT, 1);
            }
            if (!string.IsNullOrEmpty(pWHERE))
            {
                Match order = Regex.Match(SQL, @"\bORDER\s+BY\b", RegexOptions.IgnoreCase);
                SQL = order.Success ? SQL.Insert(order.Index, pWHERE + "\n    ") : SQL + "\n" + pWHERE;
            }
            if (!string.IsNullOrEmpty(pORDER))
            {
                SQL = Regex.Replace(SQL, @"\bORDER\s+BY\b[^\r\n]*", m => "ORDER BY " + pORDER, RegexOptions.IgnoreCase);
            }
            return SQL;
        }

        /// <summary>
        /// pWHERE is added at the end of the statement.
        /// </summary>
        public static string DeleteSqlExtension(this string pSQL, string pWHERE)
        {
            return string.IsNullOrEmpty(pWHERE) ? pSQL : pSQL + "\n" + pWHERE;
        }

        /// <summary>
        /// pSET replaces the SET list up to FROM; pWHERE is added at the end of the statement.
        /// </summary>
        public static string UpdateSqlExtension(this string pSQL, string pSET, string pWHERE)
        {
            string SQL = pSQL;
            if (!string.IsNullOrEmpty(pSET))
            {
                SQL = new Regex(@"(?<=\bSET\b)[\s\S]*?(?=\bFROM\b)", RegexOptions.IgnoreCase).Replace(SQL, m => " " + pSET + "\n    ", 1);
            }
            return SQL.DeleteSqlExtension(pWHERE);
        }
    }
}

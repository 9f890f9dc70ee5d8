//// Stand-in for the maker's ToolsFun library, which no registry serves: the year counter that
//// codPlanCodeT.DAT calls, written from that call.
#region Using Directives

using System;
using System.Data.SqlClient;

#endregion

namespace ToolsFun
{
    public static class MsDbFun
    {
        /// <summary>
        /// On the caller's open connection and transaction, raises pNoField by pIncNo in the row
        /// where pYearField = pYear (a year with no row starts at pIncNo) and returns the number
        /// after the increment, or before it when pReturnBefore.
        /// </summary>
        public static object GetDbTableYearInc(string pTableName, string pYearField, int pYear, string pNoField, int pIncNo, bool pReturnBefore, ref SqlConnection pConnection, ref SqlTransaction pTransaction)
        {
            string SQL = string.Format(@"
UPDATE [{0}] SET [{2}] = [{2}] + @pIncNo WHERE [{1}] = @pYear;
INSERT INTO [{0}] ([{1}], [{2}]) SELECT @pYear, @pIncNo WHERE NOT EXISTS (SELECT 1 FROM [{0}] WHERE [{1}] = @pYear);
SELECT [{2}] FROM [{0}] WHERE [{1}] = @pYear;
", pTableName, pYearField, pNoField);

            using (SqlCommand command = new SqlCommand(SQL, pConnection, pTransaction))
            {
                command.Parameters.AddWithValue("@pYear", pYear);
                command.Parameters.AddWithValue("@pIncNo", pIncNo);
                int rtNo = Convert.ToInt32(command.ExecuteScalar());
                return pReturnBefore ? rtNo - pIncNo : rtNo;
            }
        }
    }
}

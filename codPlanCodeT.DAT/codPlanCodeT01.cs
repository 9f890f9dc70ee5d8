/*
 * Gets a per-year number from MsDbFun.GetDbTableYearInc for table actWay, keyed by acwYear on
 * column acwNo, inside one transaction committed before returning.
 */
using System;
using System.Data.SqlClient;
using ToolsFun;

namespace codPlanCodeT.DAT
{
    public class codPlanCodeT01
    {
        public int getSystemNo(
            int tmpDefault_Year,
            string tmpConnectionTxt
        ) {
            
            SqlConnection MyCn = new SqlConnection(tmpConnectionTxt);
            SqlTransaction MyTrans = null;
            
            MyCn.Open();
            MyTrans = MyCn.BeginTransaction();
            try {
                // The result is parsed through its string form, so a non-integer value throws
                // FormatException and skips the commit.
                int rtNo = int.Parse(MsDbFun.GetDbTableYearInc("actWay", "acwYear", tmpDefault_Year, "acwNo", 1, false, ref MyCn, ref MyTrans).ToString());
                
                MyTrans.Commit();
                return rtNo;
            }catch(Exception) {
                throw;
            }finally {
                // Runs on both the success and the rethrow paths.
                MyCn.Close();    
            }
        }
    }
}

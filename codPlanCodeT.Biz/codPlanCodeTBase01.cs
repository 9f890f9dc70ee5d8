using System.Data.SqlClient;

namespace codPlanCodeT.Biz
{
    public class codPlanCodeTBase01
    {

        public int getSystemNo(int tmpDefault_Year, string tmpConnectionTxt)
        {

            // Creates a new DAT codPlanCodeT01 on each call, passes both arguments straight
            // through and returns its result unchanged.
            return new codPlanCodeT.DAT.codPlanCodeT01().getSystemNo(tmpDefault_Year, tmpConnectionTxt);


        }

    }
}

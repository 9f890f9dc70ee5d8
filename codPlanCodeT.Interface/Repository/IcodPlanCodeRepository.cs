/*
 * Declares the contract for storing codPlanCode records: two queries that return IQueryable
 * results, and batch insert, update and delete that each return an int.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using codPlanCodeT.Domain;

#endregion

namespace codPlanCodeT.Interface.Repository
{
    /// <summary>
    /// IcodPlanCode repository interface.
    /// </summary>
    public interface IcodPlanCodeRepository
    {
        IQueryable<codPlanCode> SelectData(codPlanCode pDataModel);

        IQueryable<codPlanCode> SelectAnyData(string pSELECT, string pWHERE, string pORDER, codPlanCode pDataModel);

        int InsertData(IEnumerable<codPlanCode> pDataModels);

        int UpdateData(IEnumerable<codPlanCode> pDataModels);

        int DeleteData(IEnumerable<codPlanCode> pDataModels);

        /// <summary>
        /// Overload of DeleteData that takes one record instead of a sequence.
        /// </summary>
        int DeleteData(codPlanCode pDataModel);
    }
}

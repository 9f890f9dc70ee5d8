/*
 * Declares a service contract for deleting data selected by a plan code and code version.
 */
#region Using Directives

using codPlanCodeT.Domain;
using codPlanCodeT.Domain.DTOs;

#endregion

namespace codPlanCodeT.Interface.Service
{
    /// <summary>
    /// IcodPlanCode service interface.
    /// </summary>
    public interface IcodPlanCodeService
    {
        int DeleteDataByKeys(string pplnPlanCode, int pcodCodeVer);
    }
}

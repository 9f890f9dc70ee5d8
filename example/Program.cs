//// The library's one short example: the caller's start, then each job once on records of its own.
//// Its argument is the connection string.
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using AutoMapper;
using codPlanCodeT.Biz;
using codPlanCodeT.Domain.DTOs;
using codPlanCodeT.Interface.AutoMapperProfile;
using codPlanCodeT.Interface.Service;
using codPlanCodeT.Repository;
using codPlanCodeT.Service;

#endregion

namespace codPlanCodeT.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string connectionString = args[0];

            //// The caller's start: the profile once, the SqlClient factory under its name, then the repository and the service.
            Mapper.Initialize(cfg => cfg.AddProfile<codPlanCodeProfile>());
            DbProviderFactories.RegisterFactory("System.Data.SqlClient", SqlClientFactory.Instance);
            codPlanCodeService service = new codPlanCodeService(new codPlanCodeRepository(connectionString, "System.Data.SqlClient"));

            //// 1. Add records
            Console.WriteLine("NewData: " + service.NewData(new List<codPlanCodeDTO>
            {
                new codPlanCodeDTO { plnPlanCode = "P100", codCodeVer = 1, plnPlanName = "Office supplies", plnLevel = 1 },
                new codPlanCodeDTO { plnPlanCode = "P200", codCodeVer = 1, plnPlanName = "Travel", plnLevel = 1, plnCreateDate = new DateTime(2026, 1, 5) },
                new codPlanCodeDTO { plnPlanCode = "P300", codCodeVer = 1, plnPlanName = "Training", plnLevel = 2 }
            }) + " rows");

            //// The harmless mistake: a record without a plan code is refused before anything is saved.
            try
            {
                service.NewData(new List<codPlanCodeDTO> { new codPlanCodeDTO { plnPlanCode = "", codCodeVer = 1 } });
            }
            catch (Exception e)
            {
                Console.WriteLine("NewData refused: " + e.Message);
            }

            //// 2. Edit P100 version 1: rename it and add its version 2 in the same edit
            Console.WriteLine("EditData: " + service.EditData(new List<codPlanCodeDTO>
            {
                new codPlanCodeDTO { plnPlanCode = "P100", codCodeVer = 1, plnPlanName = "Office supplies and paper", plnLevel = 1 },
                new codPlanCodeDTO { plnPlanCode = "P100", codCodeVer = 2, plnPlanName = "Office supplies, version 2", plnLevel = 1 }
            }, "P100", 1) + " rows");

            //// 3. Search a page, 4. list all, 5. get by keys
            int totalCount;
            Print("SelectDataWithSearchByPage", service.SelectDataWithSearchByPage(new Dictionary<string, string> { { "plnPlanName", "office" } }, 0, 10, out totalCount));
            Console.WriteLine("  total: " + totalCount);
            Print("SelectAllData", service.SelectAllData());
            Print("SelectDataByKeys", service.SelectDataByKeys("P200", 1));

            //// 6. Delete by keys, through the service interface
            IcodPlanCodeService serviceInterface = service;
            Console.WriteLine("DeleteDataByKeys: " + serviceInterface.DeleteDataByKeys("P300", 1) + " rows");

            //// 7. The year's next system number, asked twice
            codPlanCodeTBase01 biz = new codPlanCodeTBase01();
            Console.WriteLine("getSystemNo(2026): " + biz.getSystemNo(2026, connectionString));
            Console.WriteLine("getSystemNo(2026): " + biz.getSystemNo(2026, connectionString));
        }

        private static void Print(string pLabel, IEnumerable<codPlanCodeDTO> pDataModels)
        {
            Console.WriteLine(pLabel + ":");
            foreach (codPlanCodeDTO item in pDataModels)
            {
                Console.WriteLine("  " + item.plnPlanCode + " v" + item.codCodeVer + " " + item.plnPlanName + " " + item.plnCreateDate);
            }
        }
    }
}

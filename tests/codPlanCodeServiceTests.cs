//// The jobs, through the service and the Biz class as the example joins them, on the SQL Server stand-in.
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using AutoMapper;
using codPlanCodeT.Biz;
using codPlanCodeT.Domain.DTOs;
using codPlanCodeT.Interface.AutoMapperProfile;
using codPlanCodeT.Interface.Service;
using codPlanCodeT.Repository;
using codPlanCodeT.Service;
using SqlServer;
using Xunit;

#endregion

namespace codPlanCodeT.Tests
{
    /// <summary>
    /// Starts the stand-in once on a free loopback port with both schema files, and does the caller's start.
    /// </summary>
    public class DatabaseFixture : IDisposable
    {
        /// <summary>
        /// Server is started in the constructor and disposed in Dispose, so every test in the class
        /// shares one database and its rows; each test uses its own plan codes so the tests don't
        /// see one another's data.
        /// </summary>
        public readonly TdsServer Server;
        public readonly string ConnectionString;
        public readonly codPlanCodeService Service;

        public DatabaseFixture()
        {
            // Port 0 lets the server choose a free loopback port, which the next line reads back
            // through Server.Port; both schema files are loaded before any test runs.
            Server = new TdsServer(0, Path.Combine(AppContext.BaseDirectory, "sql", "codPlanCode.sql"), Path.Combine(AppContext.BaseDirectory, "sql", "actWay.sql"));
            ConnectionString = "Data Source=127.0.0.1," + Server.Port + ";User ID=test;Password=test";
            Mapper.Initialize(cfg => cfg.AddProfile<codPlanCodeProfile>());
            // The repository is given a provider name rather than a factory, so
            // "System.Data.SqlClient" has to be registered with DbProviderFactories before the
            // service is built.
            DbProviderFactories.RegisterFactory("System.Data.SqlClient", SqlClientFactory.Instance);
            Service = new codPlanCodeService(new codPlanCodeRepository(ConnectionString, "System.Data.SqlClient"));
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    public class codPlanCodeServiceTests : IClassFixture<DatabaseFixture>
    {
        private readonly DatabaseFixture _fixture;
        private readonly codPlanCodeService _service;

        public codPlanCodeServiceTests(DatabaseFixture pFixture)
        {
            _fixture = pFixture;
            _service = pFixture.Service;
        }

        /// <summary>
        /// Only the two key fields and an optional name are set, and every other column keeps its
        /// default, so NewData_InsertsEveryRow can expect plnChildCnt to come back null.
        /// </summary>
        private static codPlanCodeDTO Row(string pplnPlanCode, int pcodCodeVer, string pplnPlanName = null)
        {
            return new codPlanCodeDTO { plnPlanCode = pplnPlanCode, codCodeVer = pcodCodeVer, plnPlanName = pplnPlanName };
        }

        /// <summary>
        /// Flattens each record into a plain string so order and membership can be compared
        /// directly; for example, plan S1 version 2 becomes "S1 v2".
        /// </summary>
        private static string[] Keys(IEnumerable<codPlanCodeDTO> pDataModels)
        {
            return pDataModels.Select(x => x.plnPlanCode + " v" + x.codCodeVer).ToArray();
        }

        [Fact]
        public void NewData_InsertsEveryRow()
        {
            codPlanCodeDTO dated = Row("N1", 2, "dated");
            dated.plnCreateDate = new DateTime(2026, 3, 4, 5, 6, 7);
            dated.plnLevel = 3;

            // The returned 2 is the number of rows written, and the second row checks that an
            // explicit date and level survive the round trip.
            Assert.Equal(2, _service.NewData(new List<codPlanCodeDTO> { Row("N1", 1, "plain"), dated }));

            codPlanCodeDTO saved = _service.SelectDataByKeys("N1", 2).Single();
            Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), saved.plnCreateDate);
            Assert.Equal(3, saved.plnLevel);
            Assert.Null(saved.plnChildCnt);
        }

        [Fact]
        public void NewData_DuplicateKey_LeavesNothingOfTheBatch()
        {
            _service.NewData(new List<codPlanCodeDTO> { Row("D1", 1) });

            // The batch adds a new row and then repeats D1 v1, and afterwards D2 v1 must be
            // absent, so both rows have to be written in one transaction that is rolled back when
            // the insert fails.
            Assert.Throws<SqlException>(() => _service.NewData(new List<codPlanCodeDTO> { Row("D2", 1), Row("D1", 1) }));

            Assert.Empty(_service.SelectDataByKeys("D2", 1));
        }

        [Fact]
        public void CheckDataBeforeSave_ListsEachRowWithoutPlanCode()
        {
            // Both the empty and the null plan code count as missing; the faults are numbered from
            // 1, name their rows by 1-based position (2 and 3), are joined with
            // Environment.NewLine, and C1 is not saved, so validation runs before any insert.
            Exception e = Assert.Throws<Exception>(() => _service.NewData(new List<codPlanCodeDTO> { Row("C1", 1), Row("", 1), Row(null, 1) }));

            Assert.Equal("1. 第 2 筆資料，plnPlanCode不得為空！" + Environment.NewLine + "2. 第 3 筆資料，plnPlanCode不得為空！", e.Message);
            Assert.Empty(_service.SelectDataByKeys("C1", 1));
        }

        [Fact]
        public void EditData_UpdatesKeptKeysInsertsNewOnesDeletesDroppedOnes()
        {
            _service.NewData(new List<codPlanCodeDTO> { Row("E1", 1, "old") });

            // Editing under the key E1 v1 with E1 v1 and E1 v2 updates the first row and inserts
            // the second, which is reported as 2 rows.
            Assert.Equal(2, _service.EditData(new List<codPlanCodeDTO> { Row("E1", 1, "renamed"), Row("E1", 2, "added") }, "E1", 1));
            Assert.Equal("renamed", _service.SelectDataByKeys("E1", 1).Single().plnPlanName);
            Assert.Equal("added", _service.SelectDataByKeys("E1", 2).Single().plnPlanName);

            // With E1 v1 and v2 stored and only E1 v3 passed, E1 v1 must be removed and E1 v3
            // added, and the call reports 3 affected rows.
            Assert.Equal(3, _service.EditData(new List<codPlanCodeDTO> { Row("E1", 3, "third") }, "E1", 1));
            Assert.Empty(_service.SelectDataByKeys("E1", 1));
            Assert.Single(_service.SelectDataByKeys("E1", 3));

            Assert.Throws<ArgumentNullException>(() => _service.EditData(new List<codPlanCodeDTO>(), "", 1));
        }

        [Fact]
        public void SelectDataWithSearchByPage_FiltersOrdersAndPages()
        {
            _service.NewData(new List<codPlanCodeDTO> { Row("S1", 1, "page's row"), Row("S1", 2, "page's row"), Row("S2", 1, "page's row"), Row("S3", 1, "other") });
            // The filter differs in case from the stored names and holds an apostrophe, so
            // matching must ignore case and the quote must be sent as data.
            Dictionary<string, string> filters = new Dictionary<string, string> { { "plnPlanName", "PAGE's" } };
            int totalCount;

            // S1 v1, S1 v2 and S2 v1 match; sorted by code descending, then version, they run S2
            // v1, S1 v1, S1 v2, so page 1 of size 2 holds only S1 v2, and totalCount counts all
            // three matches.
            Assert.Equal(new[] { "S1 v2" }, Keys(_service.SelectDataWithSearchByPage(filters, "A.plnPlanCode DESC, A.codCodeVer", 1, 2, out totalCount)));
            Assert.Equal(3, totalCount);
            Assert.Equal(new[] { "S1 v2", "S1 v1" }, Keys(_service.SelectDataWithSearchByPage(filters, 0, 2, out totalCount)));
        }

        [Fact]
        public void SelectDataWithSearchByPage_BadOrder_IsRefusedBeforeAnythingIsSent()
        {
            //// A service on a port where nothing listens: any statement sent would fail with SqlException.
            codPlanCodeService unreachable = new codPlanCodeService(new codPlanCodeRepository("Data Source=127.0.0.1,1;User ID=test;Password=test;Connect Timeout=1", "System.Data.SqlClient"));
            int totalCount;

            // Nothing listens on port 1, so getting ArgumentException rather than SqlException
            // shows that the order text with its extra statement is refused before any connection
            // is made.
            Assert.Throws<ArgumentException>(() => unreachable.SelectDataWithSearchByPage(null, "A.plnPlanCode; DELETE FROM codPlanCode", 0, 10, out totalCount));
        }

        [Fact]
        public void SelectAllData_ListsEveryRecord()
        {
            _service.NewData(new List<codPlanCodeDTO> { Row("A1", 1), Row("A2", 1) });

            // Subset is used because the shared database also holds rows from the other tests.
            Assert.Subset(new HashSet<string>(Keys(_service.SelectAllData())), new HashSet<string> { "A1 v1", "A2 v1" });
        }

        [Fact]
        public void SelectDataByKeys_ReturnsOnlyThatRecord()
        {
            _service.NewData(new List<codPlanCodeDTO> { Row("K1", 1, "one"), Row("K1", 2, "two") });

            Assert.Equal("two", _service.SelectDataByKeys("K1", 2).Single().plnPlanName);
        }

        [Fact]
        public void DeleteDataByKeys_DeletesOnlyThatRecord()
        {
            IcodPlanCodeService service = _service;
            _service.NewData(new List<codPlanCodeDTO> { Row("X1", 1), Row("X1", 2) });

            // Called through the interface, the delete removes exactly one version and leaves X1
            // v2 in place.
            Assert.Equal(1, service.DeleteDataByKeys("X1", 1));
            Assert.Empty(_service.SelectDataByKeys("X1", 1));
            Assert.Single(_service.SelectDataByKeys("X1", 2));
            Assert.Throws<ArgumentNullException>(() => service.DeleteDataByKeys("", 1));
        }

        [Fact]
        public void getSystemNo_CountsUpEachYearApart()
        {
            // The first call for a year inserts that year's counter row at the increment and
            // returns 1, the next call returns 2, and a different year starts again at 1.
            codPlanCodeTBase01 biz = new codPlanCodeTBase01();

            Assert.Equal(1, biz.getSystemNo(2026, _fixture.ConnectionString));
            Assert.Equal(2, biz.getSystemNo(2026, _fixture.ConnectionString));
            Assert.Equal(1, biz.getSystemNo(2027, _fixture.ConnectionString));
        }
    }
}

/*
 * Supplies the SQL text that the GenericADORepository base runs against the codPlanCode table to
 * read, add, change and remove rows, using the connection string and provider name handed to the
 * constructor. Each override builds a fixed statement. The select-any, delete and update overrides
 * then pass that statement, with caller-supplied fragments, through extension methods before
 * returning it. Rows are matched on plnPlanCode and codCodeVer, and a filter is skipped whenever
 * its parameter is null.
 */
using System;
using Core.Repository;
using MyLibrary;
using codPlanCodeT.Domain;
using codPlanCodeT.Interface.Repository;

namespace codPlanCodeT.Repository
{
    public class codPlanCodeRepository : GenericADORepository<codPlanCode>, IcodPlanCodeRepository, IDisposable
    {

        /// <summary>
        /// Both arguments go straight to the base class, and no state of this class is set here.
        /// </summary>
        public codPlanCodeRepository(string pConnectionString,string pProviderName) :
            base(pConnectionString,pProviderName)
        {

        }

        #region SQL
        protected override string SelectSQL()
        {
            string SQL = @"
SELECT TOP 100 PERCENT *
    FROM codPlanCode A
    WHERE 1 = 1
    --AND (A.bnkBankNo = @bnkBankNo OR @bnkBankNo IS NULL)
    --AND (A.bnksBankSubNo = @bnksBankSubNo OR @bnksBankSubNo IS NULL)
	  AND (A.plnPlanCode = @plnPlanCode OR @plnPlanCode IS NULL)
AND (A.codCodeVer = @codCodeVer OR @codCodeVer IS NULL)

    ORDER BY  A.plnPlanCode ,A.codCodeVer    --A.bnkBankNo, A.bnksBankSubNo
";
            return SQL;

        }

        /// <summary>
        /// Unlike SelectSQL, this text has no parameter filters. WHERE 1 = 1 and the ORDER BY give
        /// SelectExtension a base to combine with the pSELECT, pWHERE and pORDER fragments.
        /// </summary>
        protected override string SelectAnySQL(string pSELECT, string pWHERE, string pORDER)
        {
            string SQL = @"
SELECT TOP 100 PERCENT *
    FROM codPlanCode A
    WHERE 1 = 1
    ORDER BY  A.plnPlanCode ,A.codCodeVer    ---A.bnkBankNo, A.bnksBankSubNo
";
            return SQL.SelectExtension(pSELECT, pWHERE, pORDER);
        }

        /// <summary>
        /// Each of the 27 listed columns takes the parameter of the same name, so a value must be
        /// bound for every one of them when this runs.
        /// </summary>
        protected override string InsertSQL()
        {
            string SQL = @"
INSERT INTO codPlanCode
    (
	--  bnkBankNo, bnksBankSubNo, bnksBankSubName, bnksBankSubAlias, bnksToBankSubNo
    --, bnksToBankSubDate, bnksOldName, bnksMemo, bnksCreateDate, bnksStopFlag
    --, bnksStopDate
	  codCodeVer,
plnPlanCode,
plnPlanName,
plnLevel,
plnLevelEnd,
plnCreateDate,
plnStopFlag,
plnStopDate,
plnAliasNo,
plnAliasNo1,
plnAliasNo2,
plnAliasNo3,
plnAliasName,
plnCodeSide,
plnAccKind,
plnCodeKind,
plnCodeType,
plnCodeFinal,
plnCheckNo,
plnAbatedKind,
plnAbateKind,
plnChildCnt,
plnCategory,
plnCreateDpt,
plnExpeMemo,
plnPlanMemo,
plnWorker

	)
VALUES
    (
	--@bnkBankNo, @bnksBankSubNo, @bnksBankSubName, @bnksBankSubAlias, @bnksToBankSubNo
    --, @bnksToBankSubDate, @bnksOldName, @bnksMemo, @bnksCreateDate, @bnksStopFlag
    --, @bnksStopDate
	 @codCodeVer,
@plnPlanCode,
@plnPlanName,
@plnLevel,
@plnLevelEnd,
@plnCreateDate,
@plnStopFlag,
@plnStopDate,
@plnAliasNo,
@plnAliasNo1,
@plnAliasNo2,
@plnAliasNo3,
@plnAliasName,
@plnCodeSide,
@plnAccKind,
@plnCodeKind,
@plnCodeType,
@plnCodeFinal,
@plnCheckNo,
@plnAbatedKind,
@plnAbateKind,
@plnChildCnt,
@plnCategory,
@plnCreateDpt,
@plnExpeMemo,
@plnPlanMemo,
@plnWorker

	)
";
            return SQL;
        }

        /// <summary>
        /// If both key parameters are null, every row in the table matches, so these parameter
        /// values set how much gets deleted. pWHERE is handed on to DeleteSqlExtension together
        /// with the text.
        /// </summary>
        protected override string DeleteSQL(string pWHERE)
        {
            string SQL = @"
DELETE A
    FROM codPlanCode A
    WHERE 1 = 1
    --AND (A.bnkBankNo = @bnkBankNo OR @bnkBankNo IS NULL)
    --AND (A.bnksBankSubNo = @bnksBankSubNo OR @bnksBankSubNo IS NULL)
	AND (A.plnPlanCode = @plnPlanCode OR @plnPlanCode IS NULL)
AND (A.codCodeVer = @codCodeVer OR @codCodeVer IS NULL)

";
            return SQL.DeleteSqlExtension(pWHERE);

        }

        protected override string UpdateSQL(string pSET, string pWHERE)
        {
            string SQL = @"
UPDATE A
    SET 
	    -- bnkBankNo = @bnkBankNo
        --,bnksBankSubNo = @bnksBankSubNo
        --,bnksBankSubName = @bnksBankSubName
        --,bnksBankSubAlias = @bnksBankSubAlias
        --,bnksToBankSubNo = @bnksToBankSubNo
        --,bnksToBankSubDate = @bnksToBankSubDate
        --,bnksOldName = @bnksOldName
        --,bnksMemo = @bnksMemo
        --,bnksCreateDate = @bnksCreateDate
        --,bnksStopFlag = @bnksStopFlag
        --,bnksStopDate = @bnksStopDate
		codCodeVer = @codCodeVer,
plnPlanCode = @plnPlanCode,
plnPlanName = @plnPlanName,
plnLevel = @plnLevel,
plnLevelEnd = @plnLevelEnd,
plnCreateDate = @plnCreateDate,
plnStopFlag = @plnStopFlag,
plnStopDate = @plnStopDate,
plnAliasNo = @plnAliasNo,
plnAliasNo1 = @plnAliasNo1,
plnAliasNo2 = @plnAliasNo2,
plnAliasNo3 = @plnAliasNo3,
plnAliasName = @plnAliasName,
plnCodeSide = @plnCodeSide,
plnAccKind = @plnAccKind,
plnCodeKind = @plnCodeKind,
plnCodeType = @plnCodeType,
plnCodeFinal = @plnCodeFinal,
plnCheckNo = @plnCheckNo,
plnAbatedKind = @plnAbatedKind,
plnAbateKind = @plnAbateKind,
plnChildCnt = @plnChildCnt,
plnCategory = @plnCategory,
plnCreateDpt = @plnCreateDpt,
plnExpeMemo = @plnExpeMemo,
plnPlanMemo = @plnPlanMemo,
plnWorker = @plnWorker


    FROM codPlanCode A
    WHERE 1 = 1
    --AND (A.bnkBankNo = @bnkBankNo OR @bnkBankNo IS NULL)
    --AND (A.bnksBankSubNo = @bnksBankSubNo OR @bnksBankSubNo IS NULL)
	AND (A.plnPlanCode = @plnPlanCode OR @plnPlanCode IS NULL)
AND (A.codCodeVer = @codCodeVer OR @codCodeVer IS NULL)

";
            return SQL.UpdateSqlExtension(pSET, pWHERE);
        }


        #endregion

    }
}

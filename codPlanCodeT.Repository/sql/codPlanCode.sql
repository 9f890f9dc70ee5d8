-- codPlanCode: the budget plan codes, one row for each plan code and code version.
CREATE TABLE codPlanCode
(
    codCodeVer      INT            NOT NULL,    -- 預算代號版別
    plnPlanCode     NVARCHAR(50)   NOT NULL,    -- 執行ID
    plnPlanName     NVARCHAR(200)  NULL,        -- 名稱
    plnLevel        INT            NULL,        -- 層別
    plnLevelEnd     INT            NULL,        -- 末層碼
    plnCreateDate   DATETIME       NULL,        -- 建立日期
    plnStopFlag     NVARCHAR(10)   NULL,        -- 暫用碼
    plnStopDate     DATETIME       NULL,        -- 暫用日期
    plnAliasNo      NVARCHAR(50)   NULL,        -- 對方科目代號
    plnAliasNo1     NVARCHAR(50)   NULL,        -- 對方科目1
    plnAliasNo2     NVARCHAR(50)   NULL,        -- 對方科目2
    plnAliasNo3     NVARCHAR(50)   NULL,        -- 對方科目3
    plnAliasName    NVARCHAR(200)  NULL,        -- 科目名稱
    plnCodeSide     NVARCHAR(10)   NULL,        -- 借貸碼
    plnAccKind      NVARCHAR(10)   NULL,        -- 科目屬性
    plnCodeKind     NVARCHAR(10)   NULL,        -- 科目類別
    plnCodeType     NVARCHAR(10)   NULL,        -- 預算代號屬性
    plnCodeFinal    NVARCHAR(50)   NULL,        -- 與科目對應
    plnCheckNo      NVARCHAR(50)   NULL,        -- 檢查科目碼
    plnAbatedKind   NVARCHAR(10)   NULL,        -- 取代方式(轉換方式)
    plnAbateKind    NVARCHAR(10)   NULL,        -- 取代屬性(取代類別)
    plnChildCnt     INT            NULL,        -- 子科目數
    plnCategory     NVARCHAR(50)   NULL,        -- 統計分類
    plnCreateDpt    NVARCHAR(50)   NULL,        -- 建立單位
    plnExpeMemo     NVARCHAR(500)  NULL,        -- 註解
    plnPlanMemo     NVARCHAR(500)  NULL,        -- 備註
    plnWorker       NVARCHAR(50)   NULL,        -- 建立人員
    CONSTRAINT PK_codPlanCode PRIMARY KEY (plnPlanCode, codCodeVer)
);

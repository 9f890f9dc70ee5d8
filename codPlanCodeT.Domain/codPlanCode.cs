/*
 * Domain-side plan-code record: a flat property bag with no behaviour, matching codPlanCodeDTO
 * property for property, so either type can be filled from the other by copying each member by
 * name.
 */
using System;

namespace codPlanCodeT.Domain
{
    /// <summary>
    /// Lets the runtime serializer handle instances; all members are ints, strings, DateTimes or
    /// nullable forms of these, which it accepts.
    /// </summary>
    [Serializable]
    public class codPlanCode
    {
        /// <summary>
        /// Non-nullable, so a new instance holds 0 here until it is set.
        /// </summary>
        public int codCodeVer { get; set; }                // 預算代號版別
        public string plnPlanCode { get; set; }            // 執行ID
        public string plnPlanName { get; set; }            // 名稱
        /// <summary>
        /// Null here means no value was given, which is distinct from level 0.
        /// </summary>
        public int? plnLevel { get; set; }                 // 層別
        public int? plnLevelEnd { get; set; }              // 末層碼
        public DateTime? plnCreateDate { get; set; }       // 建立日期
        public string plnStopFlag { get; set; }            // 暫用碼
        /// <summary>
        /// Like plnCreateDate, this stays null until assigned, and it is not tied to plnStopFlag by
        /// any code in this class.
        /// </summary>
        public DateTime? plnStopDate { get; set; }         // 暫用日期
        public string plnAliasNo { get; set; }             // 對方科目代號
        public string plnAliasNo1 { get; set; }            // 對方科目1
        public string plnAliasNo2 { get; set; }            // 對方科目2
        public string plnAliasNo3 { get; set; }            // 對方科目3
        public string plnAliasName { get; set; }           // 科目名稱
        public string plnCodeSide { get; set; }            // 借貸碼
        public string plnAccKind { get; set; }             // 科目屬性
        public string plnCodeKind { get; set; }            // 科目類別
        public string plnCodeType { get; set; }            // 預算代號屬性
        public string plnCodeFinal { get; set; }           // 與科目對應
        public string plnCheckNo { get; set; }             // 檢查科目碼
        public string plnAbatedKind { get; set; }          // 取代方式(轉換方式)
        public string plnAbateKind { get; set; }           // 取代屬性(取代類別)
        public int? plnChildCnt { get; set; }              // 子科目數
        public string plnCategory { get; set; }            // 統計分類
        public string plnCreateDpt { get; set; }           // 建立單位
        public string plnExpeMemo { get; set; }            // 註解
        public string plnPlanMemo { get; set; }            // 備註
        public string plnWorker { get; set; }              // 建立人員
    }
}

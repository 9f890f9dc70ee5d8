/*
 * Holds one plan-code record as plain auto-properties with no logic or validation, and has the
 * same property names and types as codPlanCode, so values can be copied across member by member.
 */
using System;

namespace codPlanCodeT.Domain.DTOs
{
    /// <summary>
    /// Marks instances for .NET runtime serialization; every property type here is serializable, so
    /// no member blocks it.
    /// </summary>
    [Serializable]
    public class codPlanCodeDTO
    {
        /// <summary>
        /// A plain int, so an unset value reads as 0, unlike the nullable numbers below where null
        /// means absent.
        /// </summary>
        public int codCodeVer { get; set; }                // 預算代號版別
        public string plnPlanCode { get; set; }            // 執行ID
        public string plnPlanName { get; set; }            // 名稱
        /// <summary>
        /// Nullable, so null and 0 differ; callers should check HasValue here and on plnLevelEnd
        /// and plnChildCnt.
        /// </summary>
        public int? plnLevel { get; set; }                 // 層別
        public int? plnLevelEnd { get; set; }              // 末層碼
        /// <summary>
        /// Nullable dates start as null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? plnCreateDate { get; set; }       // 建立日期
        public string plnStopFlag { get; set; }            // 暫用碼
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

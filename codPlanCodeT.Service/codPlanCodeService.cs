/*
 * Validates, saves, queries and deletes plan-code records keyed by the pair plnPlanCode and
 * codCodeVer. It converts between codPlanCodeDTO objects and codPlanCode entities with
 * AutoMapper's static Mapper and leaves all storage to an injected repository. NewData and
 * EditData run inside a TransactionScope and call CheckDataBeforeSave first; that method's own
 * scope joins the same ambient transaction, so a validation or repository exception rolls back the
 * whole call. EditData compares a submitted list with the rows stored under an old key and sorts
 * it into updates, inserts and deletes. Paged searches build a WHERE fragment from field filters,
 * check the ORDER BY text, then count and page the repository query before mapping it to DTOs.
 */
using codPlanCodeT.Domain;
using codPlanCodeT.Domain.DTOs;
using codPlanCodeT.Interface.Repository;
using codPlanCodeT.Interface.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Transactions;
using AutoMapper;

namespace codPlanCodeT.Service
{
    /// <summary>
    /// Service layer between callers that work in DTOs and the repository that works in entities;
    /// it holds no state of its own besides the repository and the shared sort-term pattern.
    /// </summary>
    public class codPlanCodeService : IcodPlanCodeService
    {
        #region 宣告區
        /// <summary>
        /// Set once by the constructor; every read, insert, update and delete in this class goes
        /// through it.
        /// </summary>
        private IcodPlanCodeRepository _codPlanCodeRepository;
        /// <summary>
        /// Matches a single ORDER BY term: an identifier, optionally qualified by one prefix such
        /// as "A.", optionally followed by whitespace and ASC or DESC in any letter case.
        /// Surrounding spaces are allowed. It is static, so all instances share one compiled
        /// pattern, and Regex matching can be shared across threads.
        /// </summary>
        private static readonly Regex _orderTermPattern = new Regex(@"^\s*[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)?(\s+(ASC|DESC))?\s*$", RegexOptions.IgnoreCase);
        #endregion

        #region 建構子
        /// <summary>
        /// The repository comes from the caller, so this class does not create or dispose it.
        /// </summary>
        public codPlanCodeService(IcodPlanCodeRepository codPlanCodeRepository)
        {
            _codPlanCodeRepository = codPlanCodeRepository;
        }
        #endregion

        #region 介面實作
        /// <summary>
        /// 新建資料
        /// </summary>
        /// <param name="pDataModels">資料內容IList集合</param>
        public int NewData(IList<codPlanCodeDTO> pDataModels)
        {
            // Default TransactionScope option is Required, so if the caller already has an ambient
            // transaction this joins it instead of starting a new one.
            using (TransactionScope scope = new TransactionScope())
            {
                // Sum of the counts returned by the repository; stays 0 when pDataModels is null.
                int totalCount = 0;

                try
                {
                    // A null list skips the validation and the insert, but the scope still
                    // completes, so the call succeeds and returns 0.
                    if (pDataModels != null)
                    {
                        //// 檢查
                        CheckDataBeforeSave(pDataModels);

                        //// AutoMapper: DTO => DB
                        IList<codPlanCode> toNewData = Mapper.Map<IList<codPlanCode>>(pDataModels);

                        //// 新增
                        totalCount += this._codPlanCodeRepository.InsertData(toNewData);

                        //// 檢查
                        CheckDataAfterSave(pDataModels);
                    }

                    // Reached only when validation and insert did not throw; without Complete,
                    // disposing the scope at the end of the using block rolls the inserts back.
                    scope.Complete();
                }
                catch (Exception)
                {
                    //省略Log紀錄
                    throw;
                }

                // Returned after Complete but before the scope is disposed, so the commit happens
                // as the method exits.
                return totalCount;
            }
        }

        /// <summary>
        /// 編輯資料
        /// </summary>
        /// <param name="pDataModels">資料內容IList集合</param>
        public int EditData(IList<codPlanCodeDTO> pDataModels, string pplnPlanCodeOld, int pcodCodeVerOld)
        {
            // All updates, inserts and deletes below share this scope, so either all of them are
            // kept or, on any exception, none are.
            using (TransactionScope scope = new TransactionScope())
            {
                // Accumulates the repository counts from the update, the insert and the delete.
                int totalCount = 0;

                try
                {
                    // The old key picks the stored rows the submitted list is compared against, so
                    // it is required even when pDataModels is null.
                    if (string.IsNullOrEmpty(pplnPlanCodeOld))
                    {
                        throw new ArgumentNullException("pplnPlanCodeOld");
                    }
                    if (string.IsNullOrEmpty(pcodCodeVerOld.ToString()))
                    {
                        throw new ArgumentNullException("pcodCodeVerOld");
                    }

                    // With a null list nothing is compared or written and the method returns 0.
                    if (pDataModels != null)
                    {
                        //// 檢查
                        CheckDataBeforeSave(pDataModels);

                        //// 取得主鍵
                        IQueryable<codPlanCode> orgData = this._codPlanCodeRepository.SelectData(new codPlanCode
                        {
                            plnPlanCode = pplnPlanCodeOld,
                            codCodeVer = pcodCodeVerOld
                        });

                        //// ① AutoMapper: DTO => DB (檢查是否要新增)
                        List<codPlanCode> toInsertData = new List<codPlanCode>();
                        // Sorts each submitted DTO by its own (possibly new) key: a match among
                        // the rows loaded for the old key is overwritten in place, and no match
                        // becomes an insert. Example: rows loaded for old key (P1, 1) contain (P1,
                        // 1), and the list holds (P1, 1) and (P1, 2); the first updates the loaded
                        // entity and the second is queued for insert.
                        foreach (var item in pDataModels)
                        {
                            // The match needs both key parts to be equal, so a DTO that changes
                            // either plnPlanCode or codCodeVer never matches and is treated as
                            // new.
                            codPlanCode getOrgData = orgData.Where(x => x.plnPlanCode == item.plnPlanCode && x.codCodeVer == item.codCodeVer).FirstOrDefault();
                            // Mapping into the existing entity changes the loaded object instead
                            // of a copy, which is what makes the UpdateData call below carry the
                            // edits.
                            if (getOrgData != null)
                            {
                                //// Update Model（不 new，使用原本 Model，以便讓 Entity Framework 追蹤）
                                Mapper.Map<codPlanCodeDTO, codPlanCode>(item, getOrgData);
                            }
                            else
                            {
                                //// 若無，新增資料

                                //// Mapping Model
                                codPlanCode newData = Mapper.Map<codPlanCode>(item);

                                //// 加入泛型集合中
                                toInsertData.Add(newData);
                            }
                        }

                        //// ② 檢查是否要刪除
                        List<codPlanCode> toDeleteData = new List<codPlanCode>();
                        // Second pass, in the opposite direction: every loaded row with no DTO
                        // carrying the same key is queued for deletion. Continuing the example
                        // where the list holds only (P1, 2), the loaded row (P1, 1) is deleted and
                        // (P1, 2) inserted, so a key change becomes an insert plus a delete.
                        foreach (var item in orgData)
                        {
                            // Uses the same two-part key comparison as the first pass, so each
                            // loaded row ends up either updated or deleted.
                            codPlanCodeDTO getOrgData = pDataModels.Where(x => x.plnPlanCode == item.plnPlanCode && x.codCodeVer == item.codCodeVer).FirstOrDefault();
                            // The delete model carries only the two key fields; the other columns
                            // of the loaded row are not copied.
                            if (getOrgData == null)
                            {
                                //// 組 Model
                                codPlanCode deleteData = new codPlanCode()
                                {
                                    plnPlanCode = item.plnPlanCode,
                                    codCodeVer = item.codCodeVer
                                };

                                //// 加入泛型集合中
                                toDeleteData.Add(deleteData);
                            }
                        }

                        //// 更新
                        totalCount += this._codPlanCodeRepository.UpdateData(orgData);

                        //// 新增
                        totalCount += this._codPlanCodeRepository.InsertData(toInsertData);

                        //// 刪除
                        totalCount += this._codPlanCodeRepository.DeleteData(toDeleteData);

                        //// 檢查
                        CheckDataAfterSave(pDataModels);
                    }

                    // Only reached after the update, insert and delete all returned; any throw
                    // skips this, and disposing the scope rolls back all three.
                    scope.Complete();
                }
                catch (Exception)
                {
                    //省略Log紀錄
                    throw;
                }

                // The count adds together rows reported as updated, inserted and deleted, so it
                // cannot tell the three apart.
                return totalCount;
            }
        }

        /// <summary>
        /// CheckData存檔前檢查
        /// </summary>
        /// <param name="pDataModels">資料內容IList集合</param>
        public void CheckDataBeforeSave(IList<codPlanCodeDTO> pDataModels)
        {
            // Because the option defaults to Required, inside NewData or EditData this joins their
            // transaction; leaving it by exception without Complete marks that shared transaction
            // for rollback too.
            using (TransactionScope scope = new TransactionScope())
            {
                // Collects every problem in the list before throwing, so the caller sees all
                // failing rows in one message instead of only the first.
                try
                {
                    //// 避免產生 NullReferenceException

                    string errmsg = string.Empty;
                    // Running error number shown before each message; it counts errors, not rows,
                    // so it keeps rising across all items.
                    int errcnt = 1;
                    // Enumerates the list directly, so a null list throws here; NewData and
                    // EditData only call this after their own null checks.
                    foreach (codPlanCodeDTO item in pDataModels)
                    {
                        // Builds the 1-based row number shown in the message. IndexOf finds the
                        // first equal element, so the same object placed in the list twice is
                        // reported with the position of its first occurrence.
                        int dataCnt = pDataModels.IndexOf(item) + 1;

                        //// 檢查 null
                        if (string.IsNullOrEmpty(item.plnPlanCode))
                        {
                            //// 組顯示訊息
                            errmsg += (!string.IsNullOrEmpty(errmsg) ? Environment.NewLine : string.Empty) + string.Format("{0}. 第 {1} 筆資料，plnPlanCode不得為空！", errcnt.ToString(), dataCnt);
                            // Example: if rows 1 and 3 both have an empty plnPlanCode, the message
                            // becomes "1. 第 1 筆資料…" and, after a line break, "2. 第 3 筆資料…".
                            errcnt += 1;
                        }

                        //// 檢查 null
                        if (string.IsNullOrEmpty(item.codCodeVer.ToString()))
                        {
                            //// 組顯示訊息
                            errmsg += (!string.IsNullOrEmpty(errmsg) ? Environment.NewLine : string.Empty) + string.Format("{0}. 第 {1} 筆資料，codCodeVer不得為空！", errcnt.ToString(), dataCnt);
                            // Shares the counter with the check above, so a row failing both
                            // checks produces two consecutively numbered lines.
                            errcnt += 1;
                        }
                    }

                    // A non-empty message means at least one check failed.
                    if (!string.IsNullOrEmpty(errmsg))
                    {
                        // A plain Exception carrying the combined message; it leaves the scope
                        // without Complete and is rethrown to the save method.
                        throw new Exception(errmsg);
                    }

                    // Reached only when every row passed both checks.
                    scope.Complete();
                }
                catch (Exception)
                {
                    // Rethrows with the original stack trace, which lets the calling save method's
                    // scope roll back as well.
                    throw;
                }
            }
        }

        /// <summary>
        /// CheckData存檔後檢查
        /// </summary>
        /// <param name="pDataModels">資料內容IList集合</param>
        public void CheckDataAfterSave(IList<codPlanCodeDTO> pDataModels)
        {
            //// 多以再存檔前檢查就好
            return;
        }

        /// <summary>
        /// 查詢有資料方法(by 搜尋條件輸入框)
        /// </summary>
        /// <param name="pSearchValue">搜尋條件輸入框</param>
        /// <param name="pORDER">自訂排序條件</param>
        /// <param name="pPageIndex">pPageIndex</param>
        /// <param name="pPageSize">pPageSize</param>
        /// <param name="pTotalCount">pTotalCount</param>
        /// <returns>IEnumerable<codPlanCodeDTO></returns>
        public IEnumerable<codPlanCodeDTO> SelectDataWithSearchByPage(Dictionary<string, string> pSearchValue, string pORDER, int pPageIndex, int pPageSize, out int pTotalCount)
        {
            //// 組查詢條件Where Sql
            string pFilterWhere = this.GetSearchFilterSQL(pSearchValue);

            //// 檢查排序條件
            CheckOrderSql(pORDER);

            //// 組 Sql
            IQueryable<codPlanCode> result = this._codPlanCodeRepository.SelectAnyData("", pFilterWhere, pORDER, null);

            //// TotalCount資訊
            pTotalCount = result.Count();

            //// 分頁條件
            result = result.Skip(pPageIndex * pPageSize).Take(pPageSize);

            //// IQueryable<DB> => AutoMapper => IEnumerable<codPlanCodeDTO> 
            return Mapper.Map<IEnumerable<codPlanCodeDTO>>(result);     //// DB Model => DTOs Model
        }

        /// <summary>
        /// 查詢有資料方法(by 搜尋條件輸入框)
        /// </summary>
        /// <param name="pSearchValue">搜尋條件輸入框</param>
        /// <param name="pPageIndex">pPageIndex</param>
        /// <param name="pPageSize">pPageSize</param>
        /// <param name="pTotalCount">pTotalCount</param>
        /// <returns>IEnumerable<codPlanCodeDTO></returns>
        public IEnumerable<codPlanCodeDTO> SelectDataWithSearchByPage(Dictionary<string, string> pSearchValue, int pPageIndex, int pPageSize, out int pTotalCount)
        {
            // Default order sorts by plnPlanCode with its own default direction and by codCodeVer
            // descending; both terms pass CheckOrderSql, because the pattern allows more than one
            // space before DESC.
            return SelectDataWithSearchByPage(pSearchValue, "A.plnPlanCode,A.codCodeVer  DESC", pPageIndex, pPageSize, out pTotalCount);
        }

        /// <summary>
        /// 檢查排序條件格式（欄位名稱，可加 ASC/DESC，以逗號分隔）
        /// </summary>
        /// <param name="pORDER">自訂排序條件</param>
        private static void CheckOrderSql(string pORDER)
        {
            // A null or empty order skips validation and is passed to the repository as it is.
            if (string.IsNullOrEmpty(pORDER))
            {
                // Nothing to validate, so no exception is thrown.
                return;
            }
            // Each comma-separated part is checked on its own. A trailing comma such as "A.x,"
            // leaves an empty part, which fails the pattern and throws.
            foreach (string term in pORDER.Split(','))
            {
                // A term fails if it contains anything besides one optionally prefixed identifier
                // and an optional ASC/DESC, for example parentheses, quotes, semicolons, or a
                // second dot.
                if (!_orderTermPattern.IsMatch(term))
                {
                    // The first failing term stops the check; the message does not say which term
                    // it was.
                    throw new ArgumentException("排序條件格式不正確！", "pORDER");
                }
            }
        }

        /// <summary>
        /// 組搜尋條件方法
        /// </summary>
        /// <param name="pSearchValue">搜尋條件輸入框</param>
        /// <returns>Where條件Sql字串</returns>
        private string GetSearchFilterSQL(Dictionary<string, string> pSearchValue)
        {
            //// 自訂搜尋方法
            string getWhereSql = "";
            // Reused as the current dictionary key for each field block below.
            string sKey = "";

            // A null or empty dictionary leaves the result as an empty string, meaning no extra
            // conditions.
            if (pSearchValue != null && pSearchValue.Count > 0)
            {
                // Each block below repeats one pattern: if the key is present with a non-empty
                // value, it adds "AND A.<field> LIKE '%value%' " plus a newline. The fragments are
                // appended in this fixed field order whatever the dictionary's order, and keys not
                // listed here are ignored.
                sKey = "codCodeVer";
                // The value has every single quote doubled before it is embedded, so A'1 becomes
                // "AND A.codCodeVer LIKE '%A''1%' ". A numeric column is also compared with LIKE
                // here, as text.
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.codCodeVer LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same substring match for plnPlanCode; it is combined with the earlier fragment
                // by AND, so rows must satisfy every filter supplied.
                sKey = "plnPlanCode";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnPlanCode LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnPlanName.
                sKey = "plnPlanName";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnPlanName LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnLevel.
                sKey = "plnLevel";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnLevel LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnLevelEnd.
                sKey = "plnLevelEnd";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnLevelEnd LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // A date filter here is also a text substring match, so the result depends on how
                // the database renders the column as text.
                sKey = "plnCreateDate";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnCreateDate LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnStopFlag.
                sKey = "plnStopFlag";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnStopFlag LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same text-based LIKE match as plnCreateDate, applied to plnStopDate.
                sKey = "plnStopDate";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnStopDate LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnAliasNo; the numbered variants below are separate columns
                // with separate keys.
                sKey = "plnAliasNo";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnAliasNo LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnAliasNo1.
                sKey = "plnAliasNo1";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnAliasNo1 LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnAliasNo2.
                sKey = "plnAliasNo2";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnAliasNo2 LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnAliasNo3.
                sKey = "plnAliasNo3";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnAliasNo3 LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnAliasName.
                sKey = "plnAliasName";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnAliasName LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnCodeSide.
                sKey = "plnCodeSide";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnCodeSide LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnAccKind.
                sKey = "plnAccKind";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnAccKind LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnCodeKind.
                sKey = "plnCodeKind";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnCodeKind LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnCodeType.
                sKey = "plnCodeType";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnCodeType LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnCodeFinal.
                sKey = "plnCodeFinal";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnCodeFinal LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnCheckNo.
                sKey = "plnCheckNo";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnCheckNo LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnAbatedKind, a separate key from plnAbateKind below.
                sKey = "plnAbatedKind";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnAbatedKind LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnAbateKind.
                sKey = "plnAbateKind";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnAbateKind LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnChildCnt, matched as text like the other fields.
                sKey = "plnChildCnt";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnChildCnt LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnCategory.
                sKey = "plnCategory";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnCategory LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnCreateDpt.
                sKey = "plnCreateDpt";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnCreateDpt LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnExpeMemo.
                sKey = "plnExpeMemo";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnExpeMemo LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Same pattern for plnPlanMemo.
                sKey = "plnPlanMemo";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnPlanMemo LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }

                // Last field block, plnWorker; a new searchable field needs its own block like
                // these.
                sKey = "plnWorker";
                if (pSearchValue.ContainsKey(sKey) && !string.IsNullOrEmpty(pSearchValue[sKey]))
                {
                    //// 關鍵字查詢

                    getWhereSql += "AND A.plnWorker LIKE '%" + pSearchValue[sKey].Replace("'", "''") + "%' " + Environment.NewLine;
                    //// 關鍵字自訂規則
                    //// 若無要用 AND 就用 OR，依此類推
                    //// 若要完整寫法(字尾模糊)：LIKE 'STR%'
                    //// 若要完整寫法(字頭模糊)：LIKE '%STR'
                    //// 若要完整寫法(字模糊)：LIKE '%STR%'
                }
            }

            // Either empty or a series of lines that each start with "AND", ready to be appended
            // after an existing condition.
            return getWhereSql;
        }

        /// <summary>
        /// 查詢全部資料方法(by 全部資料)
        /// </summary>
        /// <returns>IEnumerable<codPlanCodeDTO></returns>
        public IEnumerable<codPlanCodeDTO> SelectAllData()
        {
            //// IQueryable<DB> => AutoMapper => IEnumerable<codPlanCodeDTO>
            return Mapper.Map<IEnumerable<codPlanCodeDTO>>(this._codPlanCodeRepository.SelectAnyData("", "", "", null));     //// DB Model => DTOs Model
        }

        /// <summary>
        /// 查詢有資料方法(by 主鍵Key)
        /// </summary>
        /// <param name="pplnPlanCode">plnPlanCode</param>
        /// <param name="pcodCodeVer">codCodeVer</param>
        /// <returns>IEnumerable<codPlanCodeDTO></returns>
        public IEnumerable<codPlanCodeDTO> SelectDataByKeys(string pplnPlanCode, int pcodCodeVer)
        {
            //// 避免產生 NullReferenceException

            if (string.IsNullOrEmpty(pplnPlanCode))
            {
                // A null or empty plan code stops the lookup before the repository is called.
                throw new ArgumentNullException("pplnPlanCode");
            }
            // Same validation shape as in EditData and DeleteDataByKeys.
            if (string.IsNullOrEmpty(pcodCodeVer.ToString()))
            {
                throw new ArgumentNullException("pcodCodeVer");
            }

            //// IQueryable<DB> => AutoMapper => IEnumerable<codPlanCodeDTO> 
            return Mapper.Map<IEnumerable<codPlanCodeDTO>>(this._codPlanCodeRepository.SelectData(new codPlanCode
            {
                plnPlanCode = pplnPlanCode,
                codCodeVer = pcodCodeVer
            }));     //// DB Model => DTOs Model
        }

        /// <summary>
        /// 刪除資料方法(by 主鍵Key)
        /// </summary>
        /// <param name="pplnPlanCode">plnPlanCode</param>
        /// <param name="pcodCodeVer">codCodeVer</param>
        public int DeleteDataByKeys(string pplnPlanCode, int pcodCodeVer)
        {
            //// 避免產生 NullReferenceException

            if (string.IsNullOrEmpty(pplnPlanCode))
            {
                // Validation runs before the transaction scope is opened, so a bad argument never
                // starts a transaction.
                throw new ArgumentNullException("pplnPlanCode");
            }
            if (string.IsNullOrEmpty(pcodCodeVer.ToString()))
            {
                throw new ArgumentNullException("pcodCodeVer");
            }

            // Wraps a single repository delete so that it joins any ambient transaction the caller
            // already has.
            using (TransactionScope scope = new TransactionScope())
            {
                // Holds the repository's delete count; stays 0 if the delete throws.
                int totalCount = 0;

                try
                {
                    // The model carries only the two key fields; how the repository matches rows
                    // from them is up to the repository.
                    totalCount = this._codPlanCodeRepository.DeleteData(new codPlanCode
                    {
                        plnPlanCode = pplnPlanCode,
                        codCodeVer = pcodCodeVer
                    });

                    // Skipped when DeleteData throws, so disposing the scope rolls back any
                    // partial delete.
                    scope.Complete();
                }
                catch (Exception)
                {
                    //省略Log紀錄
                    throw;
                }

                // The value returned is the repository's count, which can be 0 when no row had the
                // given key.
                return totalCount;
            }
        }
        #endregion
    }
}

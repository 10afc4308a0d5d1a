/*
 * Loads a process transfer card into two shared public members: omodel holds the header row from
 * Sc_ProcessExchangeBillMain, and DetailColl holds the process-step rows from
 * Sc_ProcessExchangeBillSub or from views over it. Three loaders fill these members, and they
 * differ in filter and detail source: ShowBill applies an organisation filter, the bBack overload
 * can read a split view, and ShowBill_CF reads a CF view. GetIDByNo turns a bill number into its
 * internal ID, Fun_AllowDeleteBill asks a stored procedure whether the bill may be deleted, and
 * Set_PrintQty raises a print counter inside a transaction. A separate helper pair turns numbers
 * into fixed-width base-34 codes, and all database work goes through oCn from the base class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Pub_Class;
using Model;
using DBUtility;



//--------------------------------
//工序流转卡
//--------------------------------

namespace DAL
{
    /// <summary>
    /// Callers load a bill with one of the ShowBill methods and then read omodel and DetailColl.
    /// Those members reflect that bill only until the next load call on the same instance.
    /// </summary>
    public class ClsSc_ProcessExchangeBill : ClsXt_BaseBill
    {
        /// <summary>
        /// Header model shared by every loader and by GetIDByNo. It is created once and never
        /// replaced, and each method assigns only the fields it reads, so any field a method skips
        /// keeps the value from an earlier call. For example, after ShowBill and then ShowBill_CF,
        /// HQty still holds the value ShowBill read.
        /// </summary>
        public Model.ClsSc_ProcessExchangeBillMain omodel = new ClsSc_ProcessExchangeBillMain();
        /// <summary>
        /// Process-step rows of the loaded bill. Loaders call Clear and then Add on this same list
        /// rather than assigning a new one, so a caller holding the reference sees the new rows
        /// after each load. When a loader returns false because the header was not found, the list
        /// is untouched and still holds the previous bill's rows.
        /// </summary>
        public List<Model.ClsSc_ProcessExchangeBillSub> DetailColl = new List<ClsSc_ProcessExchangeBillSub>();

        /// <summary>
        /// Sets the base class's keys for this bill kind: the main and sub table names, the report
        /// title and the bill type codes.
        /// </summary>
        public ClsSc_ProcessExchangeBill()
            : base()
        {  
            MvarItemKeySub = "Sc_ProcessExchangeBillSub";
            // Only one detail table is used, so the second to fourth sub keys stay empty strings.
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Sc_ProcessExchangeBillMain";
            MvarReportTitle = "工序流转卡";
            // BillType and HBillSubType get the same code.
            BillType = "3772";
            HBillSubType = "3772";
        }

        /// <summary>
        /// The finalizer only drops the reference to DetailColl. It runs at garbage collection, so
        /// nothing can rely on it to clear the list at a known moment.
        /// </summary>
        ~ClsSc_ProcessExchangeBill()
        {
            DetailColl = null;
        } 
         
        //用 单号 返回 内码
        public Boolean GetIDByNo(string HLotNo, ref string sReturn)
        { 
            // Looks up a header row by bill number and skips rows whose HDeleteMan is not empty.
            // Single quotes in the number are doubled before they go into the SQL literal, so A'1
            // becomes A''1. A null HLotNo makes the ToString call throw.
            DataSet ods = oCn.RunProcReturn("Select * from Sc_ProcessExchangeBillMain Where HBillNo='" + HLotNo.ToString().Replace("'", "''") + "' and HDeleteMan=''  ", "Sc_ProcessExchangeBillMain");
            // When nothing matches, the method sets an error message and returns false. On success
            // sReturn is left as the caller passed it.
            if (ods.Tables[0].Rows.Count == 0) { sReturn = "流转卡无效！"; return false; }
            // If several rows share the number, the first returned row wins. Only HInterID is
            // written to omodel, and all other header fields keep what an earlier load left there,
            // so a ShowBill call is needed afterwards for the full header.
            omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HInterID"]);

            return true;
        }

        //十进制数转换到34进制数，没有字母O和I
        private static char[] lNCode = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'J', 'K', 'L', 'M', 'N', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };
#region GetCodeByNum
        /// <summary>
        /// 十进制数转换到34进制数
        /// </summary>
        /// <param name="lastNum"></param>
        /// <param name="codeNum"></param>
        /// <returns></returns>
        public string GetCodeByNum(long lastNum, long codeNum)
        {
            // lastNum is one-based, so after the minus one, lastNum 1 gives code 0000 and lastNum
            // 2 gives 0001. codeNum must be at least 1, because only strHCode[0] is returned and
            // an empty list would make that index throw.
            lastNum = lastNum - 1;
            //============--无Code时返回指定流水号
            List<string> strHCode = new List<string>();
            // n is the exclusive end of the range. For example, lastNum 36 (now 35) with codeNum 3
            // covers the values 35, 36 and 37.
            long n = lastNum + codeNum;
            int iLen = lNCode.Length;
            for (long i = lastNum; i < n; i++)
            {
                // Four '0' characters set the fixed width. Positions the digit loop never reaches
                // stay '0' and act as leading padding.
                char[] allCode = new char[] { '0', '0', '0', '0' };  //无Code时获取默认流水号
                long restNum = i;
                // Digits are written from the rightmost position leftwards, least significant
                // digit first.
                for (int index = allCode.Length - 1; index >= 0; index--)
                {
                    // The remainder is the current digit. For 35, 35 % 34 = 1 puts '1' in the last
                    // position.
                    long curCodeNum = restNum % iLen;
                    allCode[index] = lNCode[curCodeNum];
                    // Dividing removes the digit just written. 35 / 34 = 1, so one more pass
                    // writes '1' into the third position and the code becomes 0011.
                    restNum = (int)(restNum / iLen);

                    // The loop stops as soon as the quotient is zero, leaving the remaining left
                    // positions at '0'. For the value 0, the first pass writes '0' and stops,
                    // giving 0000.
                    if (restNum == 0)  //补充位数
                    {
                        break;
                    }
                }
                strHCode.Add(new string(allCode));
            }
            // Only the code for the first value of the range is returned, so lastNum 36 returns
            // 0011 whatever codeNum is.
            return strHCode[0];
        }

        /// <summary>
        /// Uses the same base-34 conversion as GetCodeByNum, with two differences: lastNum is used
        /// as given with no minus one, and the width comes from codeLength. For example, lastNum 35
        /// with codeLength 6 gives 000011, while GetCodeByNum needs lastNum 36 to produce the
        /// matching 0011. codeNum must again be at least 1, or indexing the empty list throws.
        /// </summary>
        public string GetNewCodeByNum(long lastNum, long codeNum, long codeLength)
        {
            //============--无Code时返回指定流水号
            List<string> strHCode = new List<string>();
            long n = lastNum + codeNum;
            int iLen = lNCode.Length;
            // Produces one code per value from lastNum up to lastNum + codeNum - 1.
            for (long i = lastNum; i < n; i++)
            {
                // Each value gets a fresh array of codeLength '0' characters, so high positions
                // the loop does not reach read as leading zeros.
                char[] allCode = GetNewCodeArray(codeLength);  //无Code时获取默认流水号
                long restNum = i;
                // With codeLength 0 the array is empty, this loop never runs, and the result is an
                // empty string.
                for (int index = allCode.Length - 1; index >= 0; index--)
                {
                    long curCodeNum = restNum % iLen;
                    allCode[index] = lNCode[curCodeNum];
                    restNum = (int)(restNum / iLen);

                    if (restNum == 0)  //补充位数
                    {
                        break;
                    }
                }
                strHCode.Add(new string(allCode));
            }
            // As in GetCodeByNum, only the first code of the range is returned.
            return strHCode[0];
        }

        /// <summary>
        /// Builds the zero-filled template used for each code. A negative codeLength makes the
        /// array creation throw.
        /// </summary>
        private char[] GetNewCodeArray(long codeLength)
        {
            char[] allCode = new char[codeLength];
            // A new char array holds '\0' characters, so the loop writes the '0' digit into every
            // slot explicitly.
            for (long index = 0; index < codeLength; index++)
            {
                allCode[index] = '0';
            }
            return allCode;
        }
#endregion GetCodeByNum
        /// <summary>
        /// Override used for the normal view. It loads the header only when it belongs to the
        /// current organisation (HPRDORGID equal to ClsPub.HOrgID), then reloads DetailColl from
        /// the sub table sorted by process number. It returns true with a success text, or false
        /// with a not-found text when no header matches. Any exception is rethrown after its
        /// message is copied into sReturn.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                //-----------------------------------------生成子表数据

                //先读表头
                DataSet ods = oCn.RunProcReturn("Select * from Sc_ProcessExchangeBillMain Where HInterID=" + lngBillKey.ToString() + " and HPRDORGID=" + ClsPub.HOrgID.ToString() + " ", "Sc_ProcessExchangeBillMain");
                // A bill that exists but belongs to another organisation also ends here as not
                // found. DetailColl is not cleared on this path.
                if (ods.Tables[0].Rows.Count == 0) { sReturn = "单据未找到！"; return false; }

                omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = ods.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(ods.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(ods.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(ods.Tables[0].Rows[0]["HPeriod"]);
                omodel.HCheckItemNowID = ClsPub.isLong(ods.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(ods.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(ods.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = ods.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(ods.Tables[0].Rows[0]["HBillStatus"]);
                
                omodel.HBillType = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HBillSubType"]);

                // The audit columns (maker, updater, backer, checker, closer, deleter and their
                // dates) are kept as trimmed strings, not converted to dates.
                omodel.HMaker = ods.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = ods.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = ods.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = ods.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = ods.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = ods.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = ods.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = ods.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = ods.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = ods.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = ods.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = ods.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();

                omodel.HWWOrderInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HWWOrderInterID"]);
                omodel.HWWOrderEntryID = ClsPub.isLong(ods.Tables[0].Rows[0]["HWWOrderEntryID"]);
                omodel.HWWOrderBillNo = ods.Tables[0].Rows[0]["HWWOrderBillNo"].ToString().Trim();
                omodel.HICMOInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HICMOInterID"]);
                omodel.HICMOEntryID = ClsPub.isLong(ods.Tables[0].Rows[0]["HICMOEntryID"]);
                omodel.HICMOBillNo = ods.Tables[0].Rows[0]["HICMOBillNo"].ToString().Trim();
                omodel.HBatchNo = ods.Tables[0].Rows[0]["HBatchNo"].ToString().Trim();
                omodel.HMaterID2 = ClsPub.isLong(ods.Tables[0].Rows[0]["HMaterID2"]);

                omodel.HMaterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HMaterID"]);
                omodel.HMaterNumber = ods.Tables[0].Rows[0]["HMaterNumber"].ToString().Trim();
                omodel.HUnitID = ClsPub.isLong(ods.Tables[0].Rows[0]["HUnitID"]);
                omodel.HUnitNumber = ods.Tables[0].Rows[0]["HUnitNumber"].ToString().Trim();
                // Plan and actual quantities go through isDoule, and plan dates through isDate.
                omodel.HPlanQty = ClsPub.isDoule(ods.Tables[0].Rows[0]["HPlanQty"]);
                omodel.HQty = ClsPub.isDoule(ods.Tables[0].Rows[0]["HQty"]);
                omodel.HPlanBeginDate = ClsPub.isDate(ods.Tables[0].Rows[0]["HPlanBeginDate"]);
                omodel.HPlanEndDate = ClsPub.isDate(ods.Tables[0].Rows[0]["HPlanEndDate"]);

                omodel.HExplanation = ods.Tables[0].Rows[0]["HExplanation"].ToString().Trim();
                omodel.HInnerBillNo = ods.Tables[0].Rows[0]["HInnerBillNo"].ToString().Trim();
                omodel.HSupID = ClsPub.isLong(ods.Tables[0].Rows[0]["HSupID"]);
                omodel.HWorkShopID = ClsPub.isLong(ods.Tables[0].Rows[0]["HWorkShopID"]);
                omodel.HWorkTypeNum =ClsPub.isStrNull(ods.Tables[0].Rows[0]["HWorkTypeNum"]);
                omodel.HworkYypeName =ClsPub.isStrNull(ods.Tables[0].Rows[0]["HworkYypeName"]);
                omodel.HMainMaterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HMainMaterID"]);
                omodel.HKeyMaterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HKeyMaterID"]);

                omodel.HOrderProcNO =ClsPub.isStrNull(ods.Tables[0].Rows[0]["HOrderProcNO"]);
                omodel.HMateOutBatchNo =ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMateOutBatchNo"]);
                omodel.HBLFlag = ClsPub.isBool(ods.Tables[0].Rows[0]["HBLFlag"]);
                omodel.HEquipMentID = ClsPub.isLong(ods.Tables[0].Rows[0]["HEquipMentID"]);

                omodel.HProjectNum = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HProjectNum"]);

                omodel.HPicNumVer = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HPicNumVer"]);
                omodel.HPicNumAssemble = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HPicNumAssemble"]);
                omodel.HMaterTexture = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMaterTexture"]);

                omodel.HProductNum = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HProductNum"]);
                omodel.HVerNum = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HVerNum"]);

                //===============================================以下显示流程

                DataSet ods1 = oCn.RunProcReturn("Select * from Sc_ProcessExchangeBillSub Where HInterID=" + lngBillKey.ToString() + " order by HprocNo ", "Sc_ProcessExchangeBillSub");

                // The list is cleared only after the header has loaded, so rows from an earlier
                // bill are dropped only when the new bill was found.
                DetailColl.Clear();

                // Builds one model per detail row and appends it in the query's ascending HprocNo
                // order, so list position follows process number.
                for (int i = 0; i < ods1.Tables[0].Rows.Count; i++)
                {
                    Model.ClsSc_ProcessExchangeBillSub SubMod = new ClsSc_ProcessExchangeBillSub();

                    // Each row fills a new model, so no row shares an object with another.
                    SubMod.HInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HInterID"]);
                    SubMod.HBillNo_bak = ods1.Tables[0].Rows[i]["HBillNo_bak"].ToString().Trim();
                    SubMod.HEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HEntryID"]);
                    SubMod.HSourceInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HSourceInterID"]);
                    SubMod.HSourceEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HSourceEntryID"]);
                    SubMod.HSourceBillType = ods1.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    SubMod.HSourceBillNo = ods1.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    SubMod.HRelationQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty"]);
                    SubMod.HRelationMoney = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationMoney"]);
                    SubMod.HRelationQty_In = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty_In"]);
                    SubMod.HRelationQty_Out = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty_Out"]);
                    SubMod.HRelationQty_WWOrder = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty_WWOrder"]);
                    SubMod.HRelationQty_Bad = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty_Bad"]);
                    SubMod.HCloseMan = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HCloseMan"]);
                    SubMod.HCloseType = ClsPub.isBool(ods1.Tables[0].Rows[i]["HCloseType"]);
                    SubMod.HEntryCloseDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HEntryCloseDate"]);

                    SubMod.HRemark = ods1.Tables[0].Rows[i]["HRemark"].ToString().Trim();
                    SubMod.HProcNo = ClsPub.isLong(ods1.Tables[0].Rows[i]["HProcNo"]);
                    SubMod.HProcID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HProcID"]);
                    SubMod.HProcNumber = ods1.Tables[0].Rows[i]["HProcNumber"].ToString().Trim();
                    SubMod.HWorkRemark = ods1.Tables[0].Rows[i]["HWorkRemark"].ToString().Trim();
                    SubMod.HCenterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HCenterID"]);
                    SubMod.HDeptID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HDeptID"]);
                    SubMod.HDeptNumber = ods1.Tables[0].Rows[i]["HDeptNumber"].ToString().Trim();
                    SubMod.HGroupID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HGroupID"]);
                    SubMod.HGroupNumber = ods1.Tables[0].Rows[i]["HGroupNumber"].ToString().Trim();
                    SubMod.HWorkerID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HWorkerID"]);
                    SubMod.HWorkerNumber = ods1.Tables[0].Rows[i]["HWorkerNumber"].ToString().Trim();
                    SubMod.HSourceID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HSourceID"]);
                    SubMod.HQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HQty"]);
                    SubMod.HTimeUnit = ods1.Tables[0].Rows[i]["HTimeUnit"].ToString().Trim();
                    // Planned work time and the time, day and cost columns below go through
                    // isSingle, while quantities use isDoule.
                    SubMod.HPlanWorkTimes = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HPlanWorkTimes"]);
                    SubMod.HPlanBeginDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HPlanBeginDate"]);
                    SubMod.HPlanEndDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HPlanEndDate"]);

                    //============================================差异 工时费用
                    SubMod.HRelBeginDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HRelBeginDate"]);
                    SubMod.HRelEndDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HRelEndDate"]);
                    SubMod.HReadyTime = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HReadyTime"]);
                    SubMod.HQueueTime = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HQueueTime"]);
                    SubMod.HMoveTime = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HMoveTime"]);

                    SubMod.HBeginDayQty = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HBeginDayQty"]);
                    SubMod.HBeginFixQty = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HBeginFixQty"]);
                    SubMod.HFixWorkDays = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HFixWorkDays"]);
                    SubMod.HTrunWorkDays = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HTrunWorkDays"]);
                    SubMod.HReadyTimes = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HReadyTimes"]);
                    SubMod.HMyWorkDays = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HMyWorkDays"]);
                    SubMod.HOutPrice = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HOutPrice"]);
                    SubMod.HOutMoney = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HOutMoney"]);

                    // HLastProc, HFstProc and HKeyProc are kept as trimmed strings, while
                    // HBackProc below goes through isBool.
                    SubMod.HLastProc = ods1.Tables[0].Rows[i]["HLastProc"].ToString().Trim();
                    SubMod.HFstProc = ods1.Tables[0].Rows[i]["HFstProc"].ToString().Trim();
                    SubMod.HKeyProc = ods1.Tables[0].Rows[i]["HKeyProc"].ToString().Trim();

                    SubMod.HICMOInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HICMOInterID"]);
                    SubMod.HICMOBillNo = ods1.Tables[0].Rows[i]["HICMOBillNo"].ToString().Trim();
                    SubMod.HWWOrderInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HWWOrderInterID"]);
                    SubMod.HWWOrderEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HWWOrderEntryID"]);
                    SubMod.HWWOrderBillNo = ods1.Tables[0].Rows[i]["HWWOrderBillNo"].ToString().Trim();

                    // Here HReportQty comes straight from the sub table. The bBack overload can
                    // take it from a different view column.
                    SubMod.HReportQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HReportQty"]); 

                    SubMod.HPassRate = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HPassRate"]);
                    // The row's HSupID is converted with isInt, while the header's HSupID uses
                    // isLong.
                    SubMod.HSupID = ClsPub.isInt(ods1.Tables[0].Rows[i]["HSupID"]);
                    SubMod.HSupFlag = ClsPub.isBool(ods1.Tables[0].Rows[i]["HSupFlag"]);
                    SubMod.HKeyProc = ods1.Tables[0].Rows[i]["HKeyProc"].ToString().Trim();
                    SubMod.HICMOEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HICMOEntryID"]);

                    SubMod.HBackProc = ClsPub.isBool(ods1.Tables[0].Rows[i]["HBackProc"]);

                    SubMod.HOverRate = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HOverRate"]);
                    SubMod.HMaxQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HMaxQty"]);
                    SubMod.HTechnologyParameter = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HTechnologyParameter"]);
                    SubMod.HPicNum = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HPicNum"]);

                    SubMod.HProcCheckNote = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HProcCheckNote"]);

                    SubMod.HMouldNo = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HMouldNo"]);
                    SubMod.HProcWorkNum = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HProcWorkNum"]);

                    DetailColl.Add(SubMod);
                }
                // The success text overwrites anything the caller left in sReturn.
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                // The message is stored before rethrowing, so a caller that catches the exception
                // can still read it from sReturn.
                sReturn = ex.Message;
                throw ex;
            }
        }

        /// <summary>
        /// Asks the stored procedure h_p_Mes_ProcExchDeleteCtrl whether the bill with this internal
        /// ID may be deleted. It returns true only when the procedure yields a first row with HBack
        /// equal to 0. Every other outcome, including any exception, returns false with a reason in
        /// sReturn, because the catch takes all exceptions.
        /// </summary>
        public bool Fun_AllowDeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                DataSet ods = oCn.RunProcReturn("exec h_p_Mes_ProcExchDeleteCtrl " + lngBillKey.ToString(), "h_p_Mes_ProcExchDeleteCtrl");

                // A null DataSet or an empty first table counts as failure with a fixed message.
                // The null test comes first, so Tables is never read on null.
                if (ods == null || ods.Tables[0].Rows.Count == 0)
                {
                    sReturn = "判断关联数量失败,260行!  ";
                    return false;
                }

                // A non-zero HBack means deletion is refused, and the procedure's HBackRemark text
                // becomes the reason. For example, HBack 1 returns false along with that remark.
                if (ClsPub.isLong(ods.Tables[0].Rows[0]["HBack"]) != 0)
                {
                    sReturn = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HBackRemark"]);
                    return false;
                }
            }
            catch (Exception E)
            {
                // Exceptions are turned into false with the exception message appended, for
                // example when the returned DataSet has no tables at all.
                sReturn = "判断关联数量失败,272行," + E.Message;
                return false;
            }

            // Reached only when the check row exists and HBack is 0.
            return true;
        }


        /// <summary>
        /// Overload with no organisation filter, so any bill with this HInterID loads. It reads the
        /// same header fields as ShowBill, plus the main-source links, customer and product text,
        /// and the material A–D columns. bBack chooses the detail source: true reads the split view
        /// with its report and left quantities, and false reads the sub table in process-number
        /// order as ShowBill does.
        /// </summary>
        public bool ShowBill(long lngBillKey, ref string sReturn, bool bBack)
        {
            try
            {
                //-----------------------------------------生成子表数据

                //先读表头
                DataSet ods = oCn.RunProcReturn("Select * from Sc_ProcessExchangeBillMain Where HInterID=" + lngBillKey.ToString()  , "Sc_ProcessExchangeBillMain");
                // As in ShowBill, returning here leaves DetailColl holding the previous bill's
                // rows.
                if (ods.Tables[0].Rows.Count == 0) { sReturn = "单据未找到！"; return false; }

                omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = ods.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(ods.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(ods.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(ods.Tables[0].Rows[0]["HPeriod"]);
                omodel.HCheckItemNowID = ClsPub.isLong(ods.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(ods.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(ods.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = ods.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(ods.Tables[0].Rows[0]["HBillStatus"]);
                
                omodel.HBillType = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HBillSubType"]);

                omodel.HMaker = ods.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = ods.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = ods.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = ods.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = ods.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = ods.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = ods.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = ods.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = ods.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = ods.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = ods.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = ods.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();

                omodel.HWWOrderInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HWWOrderInterID"]);
                omodel.HWWOrderEntryID = ClsPub.isLong(ods.Tables[0].Rows[0]["HWWOrderEntryID"]);
                omodel.HWWOrderBillNo = ods.Tables[0].Rows[0]["HWWOrderBillNo"].ToString().Trim();
                omodel.HICMOInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HICMOInterID"]);
                omodel.HICMOEntryID = ClsPub.isLong(ods.Tables[0].Rows[0]["HICMOEntryID"]);
                omodel.HICMOBillNo = ods.Tables[0].Rows[0]["HICMOBillNo"].ToString().Trim();
                omodel.HBatchNo = ods.Tables[0].Rows[0]["HBatchNo"].ToString().Trim();
                omodel.HMaterID2 = ClsPub.isLong(ods.Tables[0].Rows[0]["HMaterID2"]);

                omodel.HMaterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HMaterID"]);
                omodel.HMaterNumber = ods.Tables[0].Rows[0]["HMaterNumber"].ToString().Trim();
                omodel.HUnitID = ClsPub.isLong(ods.Tables[0].Rows[0]["HUnitID"]);
                omodel.HUnitNumber = ods.Tables[0].Rows[0]["HUnitNumber"].ToString().Trim();
                omodel.HPlanQty = ClsPub.isDoule(ods.Tables[0].Rows[0]["HPlanQty"]);
                omodel.HQty = ClsPub.isDoule(ods.Tables[0].Rows[0]["HQty"]);
                omodel.HPlanBeginDate = ClsPub.isDate(ods.Tables[0].Rows[0]["HPlanBeginDate"]);
                omodel.HPlanEndDate = ClsPub.isDate(ods.Tables[0].Rows[0]["HPlanEndDate"]);

                omodel.HExplanation = ods.Tables[0].Rows[0]["HExplanation"].ToString().Trim();
                omodel.HInnerBillNo = ods.Tables[0].Rows[0]["HInnerBillNo"].ToString().Trim();
                omodel.HSupID = ClsPub.isLong(ods.Tables[0].Rows[0]["HSupID"]);
                omodel.HWorkShopID = ClsPub.isLong(ods.Tables[0].Rows[0]["HWorkShopID"]);
                omodel.HWorkTypeNum = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HWorkTypeNum"]);
                omodel.HworkYypeName = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HworkYypeName"]);
                omodel.HMainMaterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HMainMaterID"]);
                omodel.HKeyMaterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HKeyMaterID"]);


                // Only this overload fills the source-bill fields and the customer and product
                // fields that follow. After ShowBill or ShowBill_CF they keep older values or the
                // model's defaults.
                omodel.HPrevMainSourceInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HPrevMainSourceInterID"]);
                omodel.HMainSourceBillNo = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMainSourceBillNo"]);
                omodel.HMainSourceBillType = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMainSourceBillType"]);
                omodel.HMainSourceInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HMainSourceInterID"]);
                omodel.HMainSourceEntryID = ClsPub.isLong(ods.Tables[0].Rows[0]["HMainSourceEntryID"]);

                omodel.HOrderProcNO = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HOrderProcNO"]);
                omodel.HMateOutBatchNo = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMateOutBatchNo"]);
                omodel.HBLFlag = ClsPub.isBool(ods.Tables[0].Rows[0]["HBLFlag"]);
                omodel.HEquipMentID = ClsPub.isLong(ods.Tables[0].Rows[0]["HEquipMentID"]);

                omodel.HProjectNum = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HProjectNum"]);
                omodel.HProdMaterCode = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HProdMaterCode"]);
                omodel.HSeOrderBillNo = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HSeOrderBillNo"]);
                omodel.HCusShortName = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HCusShortName"]);
                omodel.HCusNeedMaterial = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HCusNeedMaterial"]);
                // HPlanSendGoodsDate is read as a string through isStrNull, not as a date.
                omodel.HPlanSendGoodsDate = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HPlanSendGoodsDate"]);

                omodel.HProdMaterName = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HProdMaterName"]);
                omodel.HCusName = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HCusName"]);
                omodel.HWorkRemark = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HWorkRemark"]);
                omodel.HImportNote = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HImportNote"]);
                omodel.HMaterNumber_A = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMaterNumber_A"]);
                omodel.HMaterNumber_B = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMaterNumber_B"]);
                omodel.HMaterNumber_C = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMaterNumber_C"]);
                omodel.HMaterNumber_D = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMaterNumber_D"]);

                omodel.HProdType = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HProdType"]);
                omodel.HMaterShortName = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMaterShortName"]);
                omodel.HMaterIDA = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMaterIDA"]);
                omodel.HMaterIDB = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMaterIDB"]);
                omodel.HMaterIDC = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMaterIDC"]);
                omodel.HMaterIDD = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMaterIDD"]);

                omodel.HPicNumVer = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HPicNumVer"]);
                omodel.HPicNumAssemble = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HPicNumAssemble"]);
                omodel.HMaterTexture = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMaterTexture"]);
                omodel.HVerNum = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HVerNum"]);

                omodel.HProductNum = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HProductNum"]);

                //===============================================以下显示流程
                DataSet ods1;
                if (bBack)
                {
                    // The split view is queried without ORDER BY, so rows arrive in whatever order
                    // the view returns, unlike the sorted sub-table branch.
                    ods1 = oCn.RunProcReturn("Select * from h_v_Sc_ProcessExchangeBillSub_split Where  HInterID=" + lngBillKey.ToString(), "h_v_Sc_ProcessExchangeBillSub_split");
                }
                else
                {
                    // Same detail query as ShowBill, sorted by process number.
                    ods1 = oCn.RunProcReturn("Select * from Sc_ProcessExchangeBillSub Where HInterID=" + lngBillKey.ToString() + " order by HprocNo ", "Sc_ProcessExchangeBillSub");
                }

                // Cleared only after the header was found, as in ShowBill.
                DetailColl.Clear();

                for (int i = 0; i < ods1.Tables[0].Rows.Count; i++)
                {
                    Model.ClsSc_ProcessExchangeBillSub SubMod = new ClsSc_ProcessExchangeBillSub();

                    SubMod.HInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HInterID"]);
                    SubMod.HBillNo_bak = ods1.Tables[0].Rows[i]["HBillNo_bak"].ToString().Trim();
                    SubMod.HEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HEntryID"]);
                    SubMod.HSourceInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HSourceInterID"]);
                    SubMod.HSourceEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HSourceEntryID"]);
                    SubMod.HSourceBillType = ods1.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    SubMod.HSourceBillNo = ods1.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    SubMod.HRelationQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty"]);
                    SubMod.HRelationMoney = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationMoney"]);
                    SubMod.HRelationQty_In = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty_In"]);
                    SubMod.HRelationQty_Out = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty_Out"]);
                    SubMod.HRelationQty_WWOrder = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty_WWOrder"]);
                    SubMod.HRelationQty_Bad = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty_Bad"]);
                    SubMod.HCloseMan = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HCloseMan"]);
                    SubMod.HCloseType = ClsPub.isBool(ods1.Tables[0].Rows[i]["HCloseType"]);
                    SubMod.HEntryCloseDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HEntryCloseDate"]);

                    SubMod.HRemark = ods1.Tables[0].Rows[i]["HRemark"].ToString().Trim();
                    SubMod.HProcNo = ClsPub.isLong(ods1.Tables[0].Rows[i]["HProcNo"]);
                    SubMod.HProcID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HProcID"]);
                    SubMod.HBackProc = ClsPub.isBool(ods1.Tables[0].Rows[i]["HBackProc"]);
                    SubMod.HProcNumber = ods1.Tables[0].Rows[i]["HProcNumber"].ToString().Trim();
                    SubMod.HWorkRemark = ods1.Tables[0].Rows[i]["HWorkRemark"].ToString().Trim();
                    SubMod.HCenterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HCenterID"]);
                    SubMod.HDeptID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HDeptID"]);
                    SubMod.HDeptNumber = ods1.Tables[0].Rows[i]["HDeptNumber"].ToString().Trim();
                    SubMod.HGroupID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HGroupID"]);
                    SubMod.HGroupNumber = ods1.Tables[0].Rows[i]["HGroupNumber"].ToString().Trim();
                    SubMod.HWorkerID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HWorkerID"]);
                    SubMod.HWorkerNumber = ods1.Tables[0].Rows[i]["HWorkerNumber"].ToString().Trim();
                    SubMod.HSourceID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HSourceID"]);
                    SubMod.HQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HQty"]);
                    SubMod.HTimeUnit = ods1.Tables[0].Rows[i]["HTimeUnit"].ToString().Trim();
                    SubMod.HPlanWorkTimes = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HPlanWorkTimes"]);
                    SubMod.HPlanBeginDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HPlanBeginDate"]);
                    SubMod.HPlanEndDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HPlanEndDate"]);

                    //============================================差异 工时费用
                    SubMod.HRelBeginDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HRelBeginDate"]);
                    SubMod.HRelEndDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HRelEndDate"]);
                    SubMod.HReadyTime = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HReadyTime"]);
                    SubMod.HQueueTime = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HQueueTime"]);
                    SubMod.HMoveTime = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HMoveTime"]);

                    SubMod.HBeginDayQty = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HBeginDayQty"]);
                    SubMod.HBeginFixQty = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HBeginFixQty"]);
                    SubMod.HFixWorkDays = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HFixWorkDays"]);
                    SubMod.HTrunWorkDays = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HTrunWorkDays"]);
                    SubMod.HReadyTimes = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HReadyTimes"]);
                    SubMod.HMyWorkDays = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HMyWorkDays"]);
                    SubMod.HOutPrice = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HOutPrice"]);
                    SubMod.HOutMoney = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HOutMoney"]);

                    SubMod.HLastProc = ods1.Tables[0].Rows[i]["HLastProc"].ToString().Trim();
                    SubMod.HFstProc = ods1.Tables[0].Rows[i]["HFstProc"].ToString().Trim();
                    SubMod.HKeyProc = ods1.Tables[0].Rows[i]["HKeyProc"].ToString().Trim();

                    SubMod.HICMOInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HICMOInterID"]);
                    SubMod.HICMOBillNo = ods1.Tables[0].Rows[i]["HICMOBillNo"].ToString().Trim();
                    SubMod.HWWOrderInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HWWOrderInterID"]);
                    SubMod.HWWOrderEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HWWOrderEntryID"]);
                    SubMod.HWWOrderBillNo = ods1.Tables[0].Rows[i]["HWWOrderBillNo"].ToString().Trim();

                    SubMod.HPassRate = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HPassRate"]);
                    SubMod.HSupID = ClsPub.isInt(ods1.Tables[0].Rows[i]["HSupID"]);
                    SubMod.HSupFlag = ClsPub.isBool(ods1.Tables[0].Rows[i]["HSupFlag"]);
                    SubMod.HKeyProc = ods1.Tables[0].Rows[i]["HKeyProc"].ToString().Trim();
                    SubMod.HICMOEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HICMOEntryID"]);

                    // HLeftQty starts at 0, so rows read from the sub table always carry 0, and
                    // only the split view supplies a real value.
                    SubMod.HLeftQty = 0;

                    SubMod.HReportQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HReportQty"]);
                    // In bBack mode, the view's HReportQty2 replaces the HReportQty just read, and
                    // HLeftQty is read too. For example, a view row with HReportQty 10,
                    // HReportQty2 4 and HLeftQty 6 yields HReportQty 4 and HLeftQty 6. These two
                    // columns are read only on this branch, so the sub-table query never asks for
                    // them.
                    if (bBack)
                    {
                        SubMod.HReportQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HReportQty2"]);
                        SubMod.HLeftQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HLeftQty"]);
                    }

                    SubMod.HOverRate = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HOverRate"]);
                    SubMod.HMaxQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HMaxQty"]);
                    SubMod.HTechnologyParameter = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HTechnologyParameter"]);
                    SubMod.HPicNum = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HPicNum"]);

                    SubMod.HProcCheckNote = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HProcCheckNote"]);

                    SubMod.HMouldNo = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HMouldNo"]);
                    SubMod.HProcWorkNum = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HProcWorkNum"]);
                    DetailColl.Add(SubMod);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                // The prefix is MvarItemKey, which the constructor sets to the main table name.
                // The exception is then rethrown, so the false return is reserved for the
                // not-found case.
                sReturn = MvarItemKey + "显示单据失败！" + ex.Message;
                throw ex;
            }
        }


        /// <summary>
        /// Loads a bill for the CF view: no organisation filter, a reduced set of header fields,
        /// and detail rows from h_v_Sc_ProcessExchangeBillSub_CF. Header fields it does not read,
        /// such as HQty, HMaterID2 and HProjectNum, keep values from earlier loads. It returns
        /// false only when no header matches and rethrows any exception.
        /// </summary>
        public bool ShowBill_CF(long lngBillKey, ref string sReturn)
        {
            try
            {
                //-----------------------------------------生成子表数据

                //先读表头
                DataSet ods = oCn.RunProcReturn("Select * from Sc_ProcessExchangeBillMain Where HInterID=" + lngBillKey.ToString(), "Sc_ProcessExchangeBillMain");
                // Not found leaves omodel and DetailColl exactly as the previous load left them.
                if (ods.Tables[0].Rows.Count == 0) { sReturn = "单据未找到！"; return false; }

                omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = ods.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(ods.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(ods.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(ods.Tables[0].Rows[0]["HPeriod"]);
                omodel.HCheckItemNowID = ClsPub.isLong(ods.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(ods.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(ods.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = ods.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(ods.Tables[0].Rows[0]["HBillStatus"]);
                
                omodel.HBillType = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HBillSubType"]);

                omodel.HMaker = ods.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = ods.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = ods.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = ods.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = ods.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = ods.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = ods.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = ods.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = ods.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = ods.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = ods.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = ods.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();

                omodel.HWWOrderInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HWWOrderInterID"]);
                omodel.HWWOrderEntryID = ClsPub.isLong(ods.Tables[0].Rows[0]["HWWOrderEntryID"]);
                omodel.HWWOrderBillNo = ods.Tables[0].Rows[0]["HWWOrderBillNo"].ToString().Trim();
                omodel.HICMOInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HICMOInterID"]);
                omodel.HICMOEntryID = ClsPub.isLong(ods.Tables[0].Rows[0]["HICMOEntryID"]);
                omodel.HICMOBillNo = ods.Tables[0].Rows[0]["HICMOBillNo"].ToString().Trim();
                omodel.HBatchNo = ods.Tables[0].Rows[0]["HBatchNo"].ToString().Trim();

                omodel.HMaterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HMaterID"]);
                omodel.HMaterNumber = ods.Tables[0].Rows[0]["HMaterNumber"].ToString().Trim();
                omodel.HUnitID = ClsPub.isLong(ods.Tables[0].Rows[0]["HUnitID"]);
                omodel.HUnitNumber = ods.Tables[0].Rows[0]["HUnitNumber"].ToString().Trim();
                omodel.HPlanQty = ClsPub.isDoule(ods.Tables[0].Rows[0]["HPlanQty"]);
                omodel.HPlanBeginDate = ClsPub.isDate(ods.Tables[0].Rows[0]["HPlanBeginDate"]);
                omodel.HPlanEndDate = ClsPub.isDate(ods.Tables[0].Rows[0]["HPlanEndDate"]);

                omodel.HExplanation = ods.Tables[0].Rows[0]["HExplanation"].ToString().Trim();
                omodel.HInnerBillNo = ods.Tables[0].Rows[0]["HInnerBillNo"].ToString().Trim();
                omodel.HSupID = ClsPub.isLong(ods.Tables[0].Rows[0]["HSupID"]);
                omodel.HWorkShopID = ClsPub.isLong(ods.Tables[0].Rows[0]["HWorkShopID"]);

                omodel.HOrderProcNO = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HOrderProcNO"]);
                omodel.HMateOutBatchNo = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HMateOutBatchNo"]);
                omodel.HBLFlag = ClsPub.isBool(ods.Tables[0].Rows[0]["HBLFlag"]);
                omodel.HEquipMentID = ClsPub.isLong(ods.Tables[0].Rows[0]["HEquipMentID"]);

                //===============================================以下显示流程

                DataSet ods1 = oCn.RunProcReturn("select * from h_v_Sc_ProcessExchangeBillSub_CF Where HInterID=" + lngBillKey.ToString(), "Sc_ProcessExchangeBillSub");

                // Cleared only after the header was found.
                DetailColl.Clear();

                for (int i = 0; i < ods1.Tables[0].Rows.Count; i++)
                {
                    Model.ClsSc_ProcessExchangeBillSub SubMod = new ClsSc_ProcessExchangeBillSub();

                    SubMod.HInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HInterID"]);
                    SubMod.HBillNo_bak = ods1.Tables[0].Rows[i]["HBillNo_bak"].ToString().Trim();
                    SubMod.HEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HEntryID"]);
                    SubMod.HSourceInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HSourceInterID"]);
                    SubMod.HSourceEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HSourceEntryID"]);
                    SubMod.HSourceBillType = ods1.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    SubMod.HSourceBillNo = ods1.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    SubMod.HRelationQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty"]);
                    SubMod.HRelationMoney = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationMoney"]);
                    SubMod.HRelationQty_In = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty_In"]);
                    SubMod.HRelationQty_Out = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty_Out"]);
                    SubMod.HRelationQty_WWOrder = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty_WWOrder"]);
                    SubMod.HRelationQty_Bad = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HRelationQty_Bad"]);
                    SubMod.HCloseMan = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HCloseMan"]);
                    SubMod.HCloseType = ClsPub.isBool(ods1.Tables[0].Rows[i]["HCloseType"]);
                    SubMod.HEntryCloseDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HEntryCloseDate"]);

                    SubMod.HRemark = ods1.Tables[0].Rows[i]["HRemark"].ToString().Trim();
                    SubMod.HProcNo = ClsPub.isLong(ods1.Tables[0].Rows[i]["HProcNo"]);
                    SubMod.HProcID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HProcID"]);
                    SubMod.HProcNumber = ods1.Tables[0].Rows[i]["HProcNumber"].ToString().Trim();
                    SubMod.HWorkRemark = ods1.Tables[0].Rows[i]["HWorkRemark"].ToString().Trim();
                    SubMod.HCenterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HCenterID"]);
                    SubMod.HDeptID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HDeptID"]);
                    SubMod.HDeptNumber = ods1.Tables[0].Rows[i]["HDeptNumber"].ToString().Trim();
                    SubMod.HGroupID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HGroupID"]);
                    SubMod.HGroupNumber = ods1.Tables[0].Rows[i]["HGroupNumber"].ToString().Trim();
                    SubMod.HWorkerID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HWorkerID"]);
                    SubMod.HWorkerNumber = ods1.Tables[0].Rows[i]["HWorkerNumber"].ToString().Trim();
                    SubMod.HSourceID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HSourceID"]);
                    // A step's HQty comes from the view's HCFQty column instead of HQty. A row
                    // with HQty 100 and HCFQty 30 yields SubMod.HQty 30.
                    SubMod.HQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HCFQty"]);
                    SubMod.HTimeUnit = ods1.Tables[0].Rows[i]["HTimeUnit"].ToString().Trim();
                    SubMod.HPlanWorkTimes = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HPlanWorkTimes"]);
                    SubMod.HPlanBeginDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HPlanBeginDate"]);
                    SubMod.HPlanEndDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HPlanEndDate"]);

                    //============================================差异 工时费用
                    SubMod.HRelBeginDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HRelBeginDate"]);
                    SubMod.HRelEndDate = ClsPub.isDate(ods1.Tables[0].Rows[i]["HRelEndDate"]);
                    SubMod.HReadyTime = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HReadyTime"]);
                    SubMod.HQueueTime = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HQueueTime"]);
                    SubMod.HMoveTime = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HMoveTime"]);

                    SubMod.HBeginDayQty = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HBeginDayQty"]);
                    SubMod.HBeginFixQty = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HBeginFixQty"]);
                    SubMod.HFixWorkDays = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HFixWorkDays"]);
                    SubMod.HTrunWorkDays = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HTrunWorkDays"]);
                    SubMod.HReadyTimes = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HReadyTimes"]);
                    SubMod.HMyWorkDays = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HMyWorkDays"]);
                    SubMod.HOutPrice = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HOutPrice"]);
                    SubMod.HOutMoney = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HOutMoney"]);

                    SubMod.HLastProc = ods1.Tables[0].Rows[i]["HLastProc"].ToString().Trim();
                    SubMod.HFstProc = ods1.Tables[0].Rows[i]["HFstProc"].ToString().Trim();

                    SubMod.HICMOInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HICMOInterID"]);
                    SubMod.HICMOBillNo = ods1.Tables[0].Rows[i]["HICMOBillNo"].ToString().Trim();
                    SubMod.HWWOrderInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HWWOrderInterID"]);
                    SubMod.HWWOrderEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HWWOrderEntryID"]);
                    SubMod.HWWOrderBillNo = ods1.Tables[0].Rows[i]["HWWOrderBillNo"].ToString().Trim();

                    SubMod.HPassRate = ClsPub.isSingle(ods1.Tables[0].Rows[i]["HPassRate"]);
                    SubMod.HSupID = ClsPub.isInt(ods1.Tables[0].Rows[i]["HSupID"]);
                    SubMod.HSupFlag = ClsPub.isBool(ods1.Tables[0].Rows[i]["HSupFlag"]);
                    SubMod.HKeyProc = ods1.Tables[0].Rows[i]["HKeyProc"].ToString().Trim();
                    SubMod.HICMOEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["HICMOEntryID"]);

                    SubMod.HBackProc = ClsPub.isBool(ods1.Tables[0].Rows[i]["HBackProc"]);

                    SubMod.HOverRate = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HOverRate"]);
                    SubMod.HMaxQty = ClsPub.isDoule(ods1.Tables[0].Rows[i]["HMaxQty"]);
                    SubMod.HTechnologyParameter = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HTechnologyParameter"]);
                    SubMod.HPicNum = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HPicNum"]);
                    // HMouldNo, HProcWorkNum, HReportQty and HLeftQty are not read on this path,
                    // so each row keeps whatever the model's constructor gives them.
                    SubMod.HProcCheckNote = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["HProcCheckNote"]);

                    DetailColl.Add(SubMod);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                // As in ShowBill, the message is copied before the exception is rethrown.
                sReturn = ex.Message;
                throw ex;
            }
        }

        //打印统计
        public bool Set_PrintQty(long sInterID)
        {
            // Adds one to the bill's print counter inside a transaction on oCn. It returns true on
            // success. On failure it rolls back and rethrows, so it never returns false.
            try
            {
                // BeginTran must come first so that RollBack in the catch has a transaction to
                // undo.
                oCn.BeginTran();
                // isnull treats a NULL counter as 0, so the first print stores 1 and a counter of
                // 3 becomes 4. In SQL terms, an HInterID with no row simply updates nothing.
                oCn.RunProc("update Sc_ProcessExchangeBillMain set HPrintQty=isnull(HPrintQty,0)+1 where HInterID=" + sInterID.ToString(), ref ClsPub.sExeReturnInfo);
                // Commit follows the single update, which makes the increment visible.
                oCn.Commit();
                return true;
            }
            catch (Exception ep)
            {
                // The transaction is rolled back before the rethrow, so the connection does not
                // stay inside an open transaction after a failed update.
                oCn.RollBack();
                throw ep;
            }
        }
    }
}

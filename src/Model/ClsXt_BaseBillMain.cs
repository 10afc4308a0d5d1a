/*
 * Holds header fields shared by several bill headers: internal ID, bill number, date with year and
 * period, type and subtype, status, check-flow item and flow IDs, main source type, and remark. It
 * also records the who and when for make, update, check, back, close and delete. Only HDate is a
 * DateTime; the other dates are strings.
 */
using System;

namespace Model
{
    /// <summary>
    /// 单据表头公共字段（产品入库单、上料防错单、工序流转卡、计划单价单共用）
    /// </summary>
    public class ClsXt_BaseBillMain
    {
        public long HInterID;
        public string HBillNo = "";
        public DateTime HDate;
        /// <summary>
        /// Xt_BaseBillFun.Fun_AllowYearPeriod returns a year and month-based period that fit HYear
        /// and HPeriod.
        /// </summary>
        public long HYear;
        public long HPeriod;
        public string HBillType = "";
        public string HBillSubType = "";
        public int HBillStatus;
        public long HCheckItemNowID;
        public long HCheckItemNextID;
        public long HCheckFlowID;
        public string HMainSourceBillType = "";
        public string HRemark = "";
        public string HMaker = "";
        public string HMakeDate = "";
        public string HUpDater = "";
        public string HUpDateDate = "";
        public string HChecker = "";
        public string HCheckDate = "";
        public string HBacker = "";
        public string HBackDate = "";
        public string HCloseMan = "";
        public string HCloseDate = "";
        public bool HCloseType;
        public string HDeleteMan = "";
        public string HDeleteDate = "";
    }
}

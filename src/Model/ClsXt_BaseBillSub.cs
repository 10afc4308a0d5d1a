/*
 * Common body-line fields shared by bill detail classes: header and line IDs, the source bill and
 * line, quantities, amounts, close state and a remark. Text fields start empty.
 */
using System;

namespace Model
{
    /// <summary>
    /// 单据表体公共字段（产品入库单、上料防错单、工序流转卡共用）
    /// </summary>
    public class ClsXt_BaseBillSub
    {
        public long HInterID;
        public long HEntryID;
        public long HSourceInterID;
        public long HSourceEntryID;
        public string HSourceBillType = "";
        public string HSourceBillNo = "";
        public double HRelationQty;
        public double HRelationMoney;
        public double HQty;
        public string HCloseMan = "";
        public bool HCloseType;
        public DateTime HEntryCloseDate;
        public string HRemark = "";
    }
}

/*
 * Holds one row of the production quality-status temporary table: report entry and type, bill
 * type, bad and waste reason IDs, barcode, address, maker and make date, HSplitNO, and links to a
 * source bill and a related bill by main ID, entry ID and number.
 */
using System;

namespace Model
{
    /// <summary>
    /// 生产质量状态临时表
    /// </summary>
    public class ClsSc_ICMOBillQualityStatus_Tmp
    {
        public long HInterID;
        public long HReportEntryID;
        public string HBillType = "";
        public long HSourceID;
        public long HReportType;
        public long HBadReasonID;
        public long HWasterReasonID;
        public string HBarCode = "";
        public string HAddr = "";
        public string HMaker = "";
        /// <summary>
        /// Has no initializer, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime HMakeDate;
        public long HSourceInterID;
        public long HSourceEntryID;
        public string HSourceBillNo = "";
        public string HSourceBillType = "";
        public string HSplitNO = "";
        public long HRelationInterID;
        public long HRelationEntryID;
        public string HRelationBillNo = "";
    }
}

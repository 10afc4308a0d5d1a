/*
 * Adds process-transfer-card header fields to the shared bill header. It links the card to an
 * HWWOrder, an HICMO bill and a main source bill by main ID, entry ID and bill number. It also
 * carries material and unit as IDs and numbers, planned and actual quantity, planned start and end
 * dates, batch, supplier, workshop and work type. Many descriptive values are held as strings
 * rather than IDs or dates.
 */
using System;

namespace Model
{
    /// <summary>
    /// 工序流转卡表头
    /// </summary>
    public class ClsSc_ProcessExchangeBillMain : ClsXt_BaseBillMain
    {
        public long HWWOrderInterID;
        public long HWWOrderEntryID;
        public string HWWOrderBillNo = "";
        public long HICMOInterID;
        public long HICMOEntryID;
        public string HICMOBillNo = "";
        public string HBatchNo = "";
        public long HMaterID2;
        public long HMaterID;
        public string HMaterNumber = "";
        public long HUnitID;
        public string HUnitNumber = "";
        public double HPlanQty;
        public double HQty;
        /// <summary>
        /// Neither plan date has an initializer, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime HPlanBeginDate;
        public DateTime HPlanEndDate;
        public string HExplanation = "";
        public string HInnerBillNo = "";
        public long HSupID;
        public long HWorkShopID;
        public string HWorkTypeNum = "";
        public string HworkYypeName = "";
        public long HMainMaterID;
        public long HKeyMaterID;
        public long HPrevMainSourceInterID;
        public string HMainSourceBillNo = "";
        public long HMainSourceInterID;
        public long HMainSourceEntryID;
        public string HOrderProcNO = "";
        public string HMateOutBatchNo = "";
        public bool HBLFlag;
        public long HEquipMentID;
        public string HProjectNum = "";
        public string HProdMaterCode = "";
        public string HSeOrderBillNo = "";
        public string HCusShortName = "";
        public string HCusNeedMaterial = "";
        /// <summary>
        /// This is a string, unlike the DateTime plan dates above, so it needs parsing before any
        /// date comparison.
        /// </summary>
        public string HPlanSendGoodsDate = "";
        public string HProdMaterName = "";
        public string HCusName = "";
        public string HWorkRemark = "";
        public string HImportNote = "";
        public string HMaterNumber_A = "";
        public string HMaterNumber_B = "";
        public string HMaterNumber_C = "";
        public string HMaterNumber_D = "";
        public string HProdType = "";
        public string HMaterShortName = "";
        /// <summary>
        /// HMaterIDA through HMaterIDD are strings, unlike the long HMaterID, so they take no long
        /// ID without conversion.
        /// </summary>
        public string HMaterIDA = "";
        public string HMaterIDB = "";
        public string HMaterIDC = "";
        public string HMaterIDD = "";
        public string HPicNumVer = "";
        public string HPicNumAssemble = "";
        public string HMaterTexture = "";
        public string HVerNum = "";
        public string HProductNum = "";
    }
}

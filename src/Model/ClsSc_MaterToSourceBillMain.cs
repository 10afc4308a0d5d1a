/*
 * Adds feeding error-proofing header fields to the shared bill header. These are links to a main
 * source bill, a process transfer card and an HICMO bill, together with the print count and the
 * process, material, equipment, worker and group IDs, and the source and worker barcodes.
 */
using System;

namespace Model
{
    /// <summary>
    /// 上料防错单表头
    /// </summary>
    public class ClsSc_MaterToSourceBillMain : ClsXt_BaseBillMain
    {
        public string HBackRemark = "";
        public long HMainSourceInterID;
        public long HMainSourceEntryID;
        public string HMainSourceBillNo = "";
        public long HPrintQty;
        public long HProcExchInterID;
        public long HProcExchEntryID;
        public string HProcExchBillNo = "";
        public long HICMOInterID;
        public string HICMOBillNo = "";
        public long HSourceID;
        public long HProcID;
        public long HMaterID;
        public string HSourceBarCode = "";
        public long HEquipID;
        public long HWorkerID;
        public string HWorkerBarCode = "";
        public long HGroupID;
    }
}

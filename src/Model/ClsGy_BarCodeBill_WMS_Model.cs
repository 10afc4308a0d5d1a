/*
 * Holds one barcode record as plain public fields: the barcode and its type, batch, material,
 * unit, quantity, supplier and group, plus the source bill by number, type, main and entry ID.
 * String fields start empty rather than null.
 */
using System;

namespace Model
{
    /// <summary>
    /// 条码档案
    /// </summary>
    public class ClsGy_BarCodeBill_WMS_Model
    {
        public long HItemID;
        public string HBarCode = "";
        public string HBarCodeType = "";
        public string HBatchNo = "";
        public long HMaterID;
        public long HUnitID;
        public double HQty;
        public long HSupID;
        public long HGroupID;
        public string HRemark = "";
        public string HSourceBillNo = "";
        public string HSourceBillType = "";
        public long HSourceInterID;
        public long HSourceEntryID;
        public string HMTONo = "";
    }
}

/*
 * Adds bill-level fields to the shared barcode temporary-table fields: bill number and type,
 * required quantity, auxiliary property, batch, maker, source number, organization IDs, relation
 * links and a red/blue flag. The audit record shares the same base but lacks these fields.
 */
using System;

namespace Model
{
    /// <summary>
    /// 出入库条码临时表
    /// </summary>
    public class ClsKF_PonderationBillMain_Temp : ClsKF_PonderationBillMain_TempBase
    {
        public string HBillNo = "";
        public string HBillType = "";
        public double HQtyMust;
        public long HAuxPropID;
        public string HBatchNo = "";
        public string HMaker = "";
        public string HSourceBillNo = "";
        public string HMTONo = "";
        public long HSTOCKORGID;
        public long HOWNERID;
        public long HRelationInterID;
        public long HRelationEntryID;
        public string HRelationBillNo = "";
        public bool HRedBlueFlag;
    }
}

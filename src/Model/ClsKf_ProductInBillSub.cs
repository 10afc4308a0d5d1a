/*
 * Holds one product-receipt line on top of ClsXt_BaseBillSub: material, property and unit IDs, a
 * secondary unit and rate, required quantity, price and money, warehouse and stock-place IDs,
 * batch, three free-text identifiers, and HPOOrder and HSeOrder links by main ID, entry ID and
 * bill number.
 */
using System;

namespace Model
{
    /// <summary>
    /// 产品入库单表体
    /// </summary>
    public class ClsKf_ProductInBillSub : ClsXt_BaseBillSub
    {
        public long HMaterID;
        public long HPropertyID;
        public long HSecUnitID;
        /// <summary>
        /// This is a float, while the quantities and amounts in this line are doubles.
        /// </summary>
        public float HSecUnitRate;
        public long HUnitID;
        public double HQtyMust;
        public double HPrice;
        public double HMoney;
        public long HWHID;
        public long HSCWHID;
        public long HSPID;
        public long HSCSPID;
        public long HSPGroupID;
        public string HBatchNo = "";
        public string HEngineNum = "";
        public string HUnderPanNum = "";
        public string HLeaveFactCard = "";
        public long HPOOrderInterID;
        public long HPOOrderEntryID;
        public string HPOOrderBillNo = "";
        public long HSeOrderInterID;
        public long HSeOrderEntryID;
        public string HSeOrderBillNo = "";
    }
}

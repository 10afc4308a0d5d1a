/*
 * Adds product-receipt header fields to the shared bill header: supplier, warehouse, staff and
 * department IDs, explanation, inner bill number, red/blue flag and biller ID.
 */
using System;

namespace Model
{
    /// <summary>
    /// 产品入库单表头
    /// </summary>
    public class ClsKf_ProductInBillMain : ClsXt_BaseBillMain
    {
        public long HSupID;
        public long HWHID;
        public long HSCWHID;
        public long HEmpID;
        public long HManagerID;
        public long HSecManagerID;
        public long HKeeperID;
        public long HDeptID;
        public string HExplanation = "";
        public string HInnerBillNo = "";
        public bool HRedBlueFlag;
        public long HBillerID;
    }
}

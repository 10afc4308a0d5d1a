/*
 * Extends the barcode record with display text for material, unit, supplier, group, department,
 * warehouse and auxiliary property, along with status, initial quantity, date, instruction and
 * sales-order links and organization IDs.
 */
using System;

namespace Model
{
    /// <summary>
    /// 条码档案视图
    /// </summary>
    public class ClsGy_BarCodeBill_WMS_Model_View : ClsGy_BarCodeBill_WMS_Model
    {
        public string HMaterNumber = "";
        public string HMaterName = "";
        public string HMaterModel = "";
        public string HUnitName = "";
        public double HinitQty;
        public string HSupName = "";
        public string HGroupName = "";
        public long HDeptID;
        public string HDeptName = "";
        public string HBarCodeStatus = "";
        public long HWHID;
        public string HWHName = "";
        /// <summary>
        /// Has no initializer, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime HDate;
        public long HInstructID;
        public string HInstructNo = "";
        public long HSeOrderBillID;
        public string HSeOrderBillNo = "";
        public long HAuxPropID;
        public string HAuxPropName = "";
        public long HSTOCKORGID;
        public long HOWNERID;
    }
}

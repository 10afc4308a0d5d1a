/*
 * Has the same shape as BillSelect, except that the main and sub IDs are kept as strings instead
 * of longs.
 */
using System;

namespace DBUtility
{
    /// <summary>
    /// 选中的源单行（A3销售订单，内码为字符）
    /// </summary>
    public class BillSelect_A3
    {
        public string BillNo;
        public string BillMainID;
        public string BillSubID;
        public string BillTitle;
        public string BillType;
    }
}

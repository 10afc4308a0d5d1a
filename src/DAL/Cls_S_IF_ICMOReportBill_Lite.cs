/*
 * Configures the base list class for view h_v_IF_ICMOReportBillList_Lite, selecting every column
 * with empty condition and order strings.
 */
using DBUtility;

namespace DAL
{
    public class Cls_S_IF_ICMOReportBill_Lite : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_ICMOReportBill_Lite()
        {
            ViewName = "h_v_IF_ICMOReportBillList_Lite";
            sShowItemSql = " * ";
            sCondtion = "";
            sOrderSql = "";
        }

    }
}

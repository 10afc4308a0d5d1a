/*
 * Configures the base list class for view h_v_IF_ICMOReportBillList_Source with item key "3711":
 * no extra filter, 单据号 descending, and 部门 as key column.
 */
using DBUtility;

namespace DAL
{
    public class Cls_S_IF_ICMOReportBillList : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_ICMOReportBillList()
        {
            ViewName = "h_v_IF_ICMOReportBillList_Source";
            mvarReportTitle = "生产汇报单";
            mvarItemKey = "3711";
            sCondtion = "  ";
            sOrderSql = "  order by 单据号 desc,hsubid ";
            sKeyCol = "部门";
        }


    }
}

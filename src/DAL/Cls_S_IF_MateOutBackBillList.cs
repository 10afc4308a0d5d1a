/*
 * Configures the base list class for view h_v_IF_MateOutBackBillList_Source with item key "1244":
 * no extra filter, newest 单据号 first, and 部门 as key column.
 */
using DBUtility;

namespace DAL
{
    public class Cls_S_IF_MateOutBackBillList : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_MateOutBackBillList()
        {
            ViewName = "h_v_IF_MateOutBackBillList_Source";
            mvarReportTitle = "生产退料单";
            mvarItemKey = "1244";
            sCondtion = "  ";
            sOrderSql = "  order by 单据号 desc,hsubid ";
            sKeyCol = "部门";
        }


    }
}

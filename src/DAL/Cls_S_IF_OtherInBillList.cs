/*
 * Configures the base list class for view h_v_IF_OtherInBillList_Source with item key "1203": no
 * extra filter, 单据号 descending then hsubid, and 部门 as key column.
 */
using DBUtility;

namespace DAL
{
    public class Cls_S_IF_OtherInBillList : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_OtherInBillList()
        {
            ViewName = "h_v_IF_OtherInBillList_Source";
            mvarReportTitle = "其他入库单";
            mvarItemKey = "1203";
            sCondtion = "  ";
            sOrderSql = "  order by 单据号 desc,hsubid ";
            sKeyCol = "部门";
        }


    }
}

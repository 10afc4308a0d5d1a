/*
 * Configures the base list class for view h_v_IF_MoveStockBillList_Source with item key "1207": no
 * extra filter, 单据号 descending then hsubid, and 部门 as key column.
 */
using DBUtility;

namespace DAL
{
    public class Cls_S_IF_MoveStockBillList : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_MoveStockBillList()
        {
            ViewName = "h_v_IF_MoveStockBillList_Source";
            mvarReportTitle = "直接调拨单";
            mvarItemKey = "1207";
            sCondtion = "  ";
            sOrderSql = "  order by 单据号 desc,hsubid ";
            sKeyCol = "部门";
        }


    }
}

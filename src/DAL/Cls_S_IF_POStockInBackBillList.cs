/*
 * Configures the base list class for view h_v_IF_POStockInBackBillList_Source with item key
 * "1239": a blank condition, 单据号 descending then hsubid, and 部门 as key column.
 */
using DBUtility;

namespace DAL
{
    public class Cls_S_IF_POStockInBackBillList : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_POStockInBackBillList()
        {
            ViewName = "h_v_IF_POStockInBackBillList_Source";
            mvarReportTitle = "采购退料单";
            mvarItemKey = "1239";
            sCondtion = "  ";
            sOrderSql = "  order by 单据号 desc,hsubid ";
            sKeyCol = "部门";
        }


    }
}

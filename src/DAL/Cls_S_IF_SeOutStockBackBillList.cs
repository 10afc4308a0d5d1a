/*
 * Configures the base list class for view h_v_IF_SeOutStockBackBillList_Source with item key
 * "1403". It uses 客户, not 部门, as key column, and orders by 单据号 descending then hsubid.
 */
using DBUtility;

namespace DAL
{
    public class Cls_S_IF_SeOutStockBackBillList : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_SeOutStockBackBillList()
        {
            ViewName = "h_v_IF_SeOutStockBackBillList_Source";
            mvarReportTitle = "退货通知单";
            mvarItemKey = "1403";
            sCondtion = "  ";
            sOrderSql = "  order by 单据号 desc,hsubid ";
            sKeyCol = "客户";
        }


    }
}

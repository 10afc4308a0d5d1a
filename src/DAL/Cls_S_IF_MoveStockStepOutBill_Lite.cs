/*
 * Configures the base list class for view h_v_IF_MoveStockStepOutBillList_Lite. The " top 10 * "
 * select text returns at most ten rows, ordered by 单据号 descending then hmaternumber.
 */
using DBUtility;

namespace DAL
{
    public class Cls_S_IF_MoveStockStepOutBill_Lite : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_MoveStockStepOutBill_Lite()
        {
            ViewName = "h_v_IF_MoveStockStepOutBillList_Lite";
            sShowItemSql = " top 10 * ";
            sCondtion = "";
            sOrderSql = " order by 单据号 desc,hmaternumber ";
        }

    }
}

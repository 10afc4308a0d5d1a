/*
 * Configures the base list class for view h_v_IF_PackageDismantleBillList_Source with item key
 * "1255": a blank condition, 单据号 descending then hsubid, and 部门 as key column.
 */
using DBUtility;

namespace DAL
{
    public class Cls_S_IF_PackageDismantleBillList : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_PackageDismantleBillList()
        {
            ViewName = "h_v_IF_PackageDismantleBillList_Source";
            mvarReportTitle = "组装拆卸单";
            mvarItemKey = "1255";
            sCondtion = "  ";
            sOrderSql = "  order by 单据号 desc,hsubid ";
            sKeyCol = "部门";
        }


    }
}

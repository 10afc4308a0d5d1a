/*
 * Sets up the picker for 检验申请单 on h_v_K3_PoinStockList_Source. It adds no filter, sorts newest
 * bill first, and is keyed on 供应商.
 */
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    public class Cls_S_K3_PoinCheckStockList : Cls_S_Xt_BaseBill
    {
        public Cls_S_K3_PoinCheckStockList()
        {
            ViewName = "h_v_K3_PoinStockList_Source";
            mvarReportTitle = "检验申请单";
            mvarItemKey = "702";
            sCondtion = "  ";
            sOrderSql = "  order by 单据号 desc,hsubid ";
            sKeyCol = "供应商";
        }
    }
}

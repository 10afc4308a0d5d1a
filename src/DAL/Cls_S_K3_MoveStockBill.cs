/*
 * Sets up the picker for 调拨单 on h_v_Kf_MoveStockBillList_K3. It adds no filter and sorts newest
 * bill first, then by hsubid, keyed on 部门.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    public class Cls_S_K3_MoveStockBill : Cls_S_Xt_BaseBill
    {
        public Cls_S_K3_MoveStockBill()
        {
            ViewName = "h_v_Kf_MoveStockBillList_K3";
            mvarReportTitle = "调拨单";
            mvarItemKey = "41";
            sCondtion = "  ";
            sOrderSql = "  order by 单据号 desc,hsubid ";
            sKeyCol = "部门";
        }
    }
}

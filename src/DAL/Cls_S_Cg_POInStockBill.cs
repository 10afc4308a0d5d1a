/*
 * Sets up the base picker for 收料通知单 on view h_v_Cg_POInStockBillList. It shows only rows with a
 * non-empty 审核人, sorted newest bill number first and keyed on 供应商.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 收料通知单
    /// </summary>
    public class Cls_S_Cg_POInStockBill : Cls_S_Xt_BaseBill
    {
        public Cls_S_Cg_POInStockBill()
        {
            ViewName = "h_v_Cg_POInStockBillList";
            mvarReportTitle = "收料通知单";
            mvarItemKey = "1103";
            sCondtion = "   and isnull(审核人,'')<>'' ";
            sOrderSql = " order by 单据号 desc,hsubid ";
            sKeyCol = "供应商";
        }

    }
}

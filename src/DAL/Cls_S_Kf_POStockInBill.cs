/*
 * Sets up the picker for 采购入库单 on h_v_Kf_POStockInBillList. It lists only rows with a non-empty
 * 审核人, newest bill first, keyed on 供应商.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 采购入库单
    /// </summary>
    public class Cls_S_Kf_POStockInBill : Cls_S_Xt_BaseBill
    {
        public Cls_S_Kf_POStockInBill()
        {
            ViewName = "h_v_Kf_POStockInBillList";
            mvarReportTitle = "采购入库单";
            mvarItemKey = "1201";
            sCondtion = "   and isnull(审核人,'')<>''  ";
            sOrderSql = " order by 单据号 desc,hsubid ";
            sKeyCol = "供应商";
        }
    }
}

/*
 * Sets up the picker for 发货通知单 on h_v_Xs_SeOutStockBillList. It lists audited, unclosed rows
 * sorted by 单据号 ascending, keyed on 客户.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 发货通知单
    /// </summary>
    public class Cls_S_Xs_SeOutStockBill : Cls_S_Xt_BaseBill
    {
        public Cls_S_Xs_SeOutStockBill()
        {
            ViewName = "h_v_Xs_SeOutStockBillList";
            mvarReportTitle = "发货通知单";
            mvarItemKey = "1402";
            sCondtion = " and isnull(审核人,'')<>'' and isnull(关闭人,'')='' and isnull(行关闭人,'')='' ";
            sOrderSql = "  order by 单据号,hsubid ";
            sKeyCol = "客户";
        }
    }
}

/*
 * Sets up two pickers for 销售订单. The first uses h_v_Xs_SeOrderBillList and lists audited rows with
 * neither a header close nor a line close, keyed on 客户.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 销售订单
    /// </summary>
    public class Cls_S_Xs_SeOrderBill : Cls_S_Xt_BaseBill
    {
        /// <summary>
        /// 销售订单
        /// </summary>
        public Cls_S_Xs_SeOrderBill()
        {
            ViewName = "h_v_Xs_SeOrderBillList";
            mvarReportTitle = "销售订单";
            mvarItemKey = "1401";
            sCondtion = " and isnull(审核人,'')<>'' and isnull(关闭人,'')='' and isnull(行关闭人,'')='' ";
            sOrderSql = "  order by 单据号 desc,hsubid  ";
            sKeyCol = "客户";


            // The second field set serves Refresh2, Refresh_A3 and DisSourceBillList2. Its
            // condition checks only the header 关闭人, not 行关闭人.
            ViewName2 = "h_v_Xs_SeOrderBillList_A3";
            mvarReportTitle2 = "销售订单";
            mvarItemKey2 = "A3_Order";
            sCondtion2 = " and isnull(审核人,'')<>'' and isnull(关闭人,'')=''  ";
            sOrderSql2 = "  order by 单据号 desc,hsubid  ";
            sKeyCol2 = "客户";
        }
    }
}

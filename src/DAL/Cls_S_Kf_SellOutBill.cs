/*
 * Sets up the picker for 销售出库单 on h_v_Kf_SellOutBillList. It lists only rows with a non-empty 审核人,
 * newest bill first, keyed on 客户.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;


namespace DAL
{
    /// <summary>
    /// 销售出库单
    /// </summary>
    public class Cls_S_Kf_SellOutBill : Cls_S_Xt_BaseBill
    {
        public Cls_S_Kf_SellOutBill()
        {
            ViewName = "h_v_Kf_SellOutBillList";
            mvarReportTitle = "销售出库单";
            mvarItemKey = "1205";
            sCondtion = "   and isnull(审核人,'')<>''  ";
            sOrderSql = " order by 单据号 desc,hsubid ";
            sKeyCol = "客户";
        }

    }
}

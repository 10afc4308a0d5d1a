/*
 * Sets up the picker for 采购订单 on h_v_Cg_POOrderBillList. It lists audited rows whose 关闭人 and 行关闭人
 * are both empty, newest bill first, keyed on 供应商.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 采购订单
    /// </summary>
    public class Cls_S_Cg_POOrderBill : Cls_S_Xt_BaseBill
    {
        public Cls_S_Cg_POOrderBill()
        {
            ViewName = "h_v_Cg_POOrderBillList";
            mvarReportTitle = "采购订单";
            mvarItemKey = "1102";
            sCondtion = "   and isnull(审核人,'')<>'' and isnull(关闭人,'')='' and isnull(行关闭人,'')='' ";
            sOrderSql = " order by 单据号 desc,hsubid ";
            sKeyCol = "供应商";
        }

    }
}

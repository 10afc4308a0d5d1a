/*
 * Sets up the picker for 采购申请单 on h_v_Cg_PORequestBillList. It lists audited, unclosed rows whose
 * 数量 still exceeds 关联数量; NULL counts as 0, so a row with 数量 10 and 关联数量 NULL is kept.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;


namespace DAL
{
    /// <summary>
    /// 采购申请单
    /// </summary>
    public class Cls_S_Cg_PORequestBill : Cls_S_Xt_BaseBill
    {
        /// <summary>
        /// 采购申请单
        /// </summary>
        public Cls_S_Cg_PORequestBill()
        {
            ViewName = "h_v_Cg_PORequestBillList";
            mvarReportTitle = "采购申请单";
            mvarItemKey = "1101";
            sCondtion = "   and isnull(审核人,'')<>'' and isnull(关闭人,'')='' and isnull(行关闭人,'')='' and isnull(数量,0)>isnull(关联数量,0) ";
            sOrderSql = " order by 单据号 desc,hsubid ";
            sKeyCol = "HBillType";
        }
    }
}

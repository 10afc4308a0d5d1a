/*
 * Sets up the picker for 市场活动 on h_v_Crm_CampaignBillList. It lists only rows with a 审核人, newest
 * bill first, with HMainID as the key column.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 市场活动
    /// </summary>
    public class Cls_S_Crm_CampaignBill : Cls_S_Xt_BaseBill
    {
        public Cls_S_Crm_CampaignBill()
        {
            ViewName = "h_v_Crm_CampaignBillList";
            mvarReportTitle = "市场活动";
            mvarItemKey = "4006";
            sCondtion = "   and isnull(审核人,'')<>'' ";
            sOrderSql = " order by 单据号 desc,hsubid ";
            sKeyCol = "HMainID";
        }

    }
}

/*
 * Sets up the picker for KD生产投料单 on h_v_K3_PPBomList. It lists rows in 状态 下达 whose 应发数量 exceeds
 * both 已申请数量 and 已领数量.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// KD生产投料单
    /// </summary>
    public class Cls_S_K3_PPBomList : Cls_S_Xt_BaseBill
    {
        public Cls_S_K3_PPBomList()
        {
            ViewName = "h_v_K3_PPBomList";
            mvarReportTitle = "KD生产投料单";
            mvarItemKey = "88";
            sCondtion = "   and 应发数量>已申请数量 and 应发数量>已领数量 and 状态='下达' ";
            sOrderSql = "  order by 单据号 desc ";
            sKeyCol = "单据号";
        }
    }
}

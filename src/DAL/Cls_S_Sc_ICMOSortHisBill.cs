/*
 * Sets up the picker for 生产派工单 on h_v_Sc_ICMOSortBillHisList_Source. It lists rows whose
 * HRelationQty is below 本日计划数, ordered by 日期 and then hsubid.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 生产派工单
    /// </summary>
    public class Cls_S_Sc_ICMOSortHisBill : Cls_S_Xt_BaseBill
    {
        public Cls_S_Sc_ICMOSortHisBill()
        {
            ViewName = "h_v_Sc_ICMOSortBillHisList_Source";
            mvarReportTitle = "生产派工单";
            mvarItemKey = "3708";
            sCondtion = "  and HRelationQty<本日计划数 ";
            sOrderSql = " order by 日期,hsubid";
            sKeyCol = "部门";
        }
    }
}

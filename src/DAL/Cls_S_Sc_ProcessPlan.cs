/*
 * Sets up the picker for 工序计划单 on h_v_Sc_ProcessPlanList. It lists audited rows whose 计划数量 still
 * exceeds 关联数量, newest bill first, keyed on 加工车间.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 工序计划单
    /// </summary>
    public class Cls_S_Sc_ProcessPlan : Cls_S_Xt_BaseBill
    {
        public Cls_S_Sc_ProcessPlan()
        {
            ViewName = "h_v_Sc_ProcessPlanList";
            mvarReportTitle = "工序计划单";
            mvarItemKey = "3715";
            sCondtion = "  and 计划数量>关联数量  and isnull(审核人,'')<>''   ";
            sOrderSql = "  order by 单据号 desc,hsubid  ";
            sKeyCol = "加工车间";
        }
    }
}

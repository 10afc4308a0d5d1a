/*
 * Sets up the picker for 工序派工单 on h_v_Sc_ProcessSendWorkList. It adds no filter, sorts newest bill
 * first, and is keyed on 部门.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 工序派工单
    /// </summary>
    public class Cls_S_Sc_ProcessSendWork : Cls_S_Xt_BaseBill
    {
        public Cls_S_Sc_ProcessSendWork()
        {
            ViewName = "h_v_Sc_ProcessSendWorkList";
            mvarReportTitle = "工序派工单";
            mvarItemKey = "3712";
            sCondtion = "     ";
            sOrderSql = " order by 单据号 desc,hsubid ";
            sKeyCol = "部门";
        }
    }
}

/*
 * Sets up the picker for KD生产任务单 on h_v_K3_ICMOBillList_Source. It adds no filter and sorts by 单据号
 * ascending, keyed on 部门.
 */
using DAL;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;

namespace DAL
{
    public class Cls_S_K3_ICMOForProdInList : Cls_S_Xt_BaseBill
    {
        public Cls_S_K3_ICMOForProdInList()
        {
            ViewName = "h_v_K3_ICMOBillList_Source";
            mvarReportTitle = "KD生产任务单";
            mvarItemKey = "85";
            sCondtion = "   ";
            sOrderSql = "   order by 单据号  ";
            sKeyCol = "部门";
        }
    }
}

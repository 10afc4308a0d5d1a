/*
 * Configures the inherited list query for view h_v_IF_ICMOBillList, ordered by 单据号 descending then
 * hsubid. The extra filter keeps only rows with non-blank 审核人 and blank 关闭人 and 行关闭人, with NULL
 * counting as blank.
 */
using DBUtility;
using Pub_Class;

namespace DAL
{
    public class Cls_S_IF_ICMOBillList : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_ICMOBillList()
        {
            ViewName = "h_v_IF_ICMOBillList";
            mvarReportTitle = "生产任务单";
            mvarItemKey = "85";
            sCondtion = "   and isnull(审核人,'')<>'' and isnull(关闭人,'')='' and isnull(行关闭人,'')='' ";
            sOrderSql = "  order by 单据号 desc,hsubid  ";
            sKeyCol = "单据号";
        }


    }
}

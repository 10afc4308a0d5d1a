/*
 * Configures the base list class for view h_v_Sc_StationOutBillList with item key "3791" and 车间 as
 * key column. Unlike the other list classes here, it sorts 单据号 ascending.
 */
using DBUtility;

namespace DAL
{
    public class Cls_S_Sc_StationOutBill : Cls_S_Xt_BaseBill
    {
        public Cls_S_Sc_StationOutBill()
        {
            ViewName = "h_v_Sc_StationOutBillList";
            mvarReportTitle = "工序出站汇报单";
            mvarItemKey = "3791";
            sCondtion = "  ";
            sOrderSql = "  order by 单据号,hsubid ";
            sKeyCol = "车间";
        }


    }
}

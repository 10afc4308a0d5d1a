using System;

namespace Pub_Control
{
    /// <summary>
    /// 单据查询条件窗口基类（S系列），与frmBillQueryCondition_Base相同
    /// </summary>
    public class frm_S_BillQueryCondition_Base : frmBillQueryCondition_Base
    {
    }
}

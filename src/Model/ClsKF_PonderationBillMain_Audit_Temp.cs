/*
 * Adds an audit flag to the barcode temporary-table fields that the records share.
 */
using System;

namespace Model
{
    /// <summary>
    /// 出入库条码稽核临时表
    /// </summary>
    public class ClsKF_PonderationBillMain_Audit_Temp : ClsKF_PonderationBillMain_TempBase
    {
        public bool HAuditFlag;
    }
}

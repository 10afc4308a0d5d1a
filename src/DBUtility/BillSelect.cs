/*
 * Holds one chosen source-bill row: bill number, numeric main and sub IDs, title and type.
 */
using System;

namespace DBUtility
{
    /// <summary>
    /// 选中的源单行
    /// </summary>
    public class BillSelect
    {
        public string BillNo;
        public long BillMainID;
        public long BillSubID;
        public string BillTitle;
        public string BillType;
    }
}

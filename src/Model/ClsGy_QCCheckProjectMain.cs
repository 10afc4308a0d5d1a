/*
 * Holds an inspection scheme's internal ID, bill number and name.
 */
using System;

namespace Model
{
    /// <summary>
    /// 检验方案
    /// </summary>
    public class ClsGy_QCCheckProjectMain
    {
        public long HInterID;
        public string HBillNo = "";
        public string HName = "";
    }
}

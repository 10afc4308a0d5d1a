/*
 * Holds a production-type record: ID, code, name, short code, parent ID, level, end and stop
 * flags, and a remark.
 */
using System;

namespace Model
{
    /// <summary>
    /// 生产类型
    /// </summary>
    public class ClsGy_WorkType_Model
    {
        public long HItemID;
        public string HNumber = "";
        public string HName = "";
        public string HShortNumber = "";
        public long HParentID;
        public long HLevel;
        public bool HEndFlag;
        public bool HStopflag;
        public string HRemark = "";
    }
}

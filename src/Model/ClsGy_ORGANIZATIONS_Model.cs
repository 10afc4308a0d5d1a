/*
 * Holds an organization's ID, code, name and stop flag as public fields.
 */
using System;

namespace Model
{
    /// <summary>
    /// 组织
    /// </summary>
    public class ClsGy_ORGANIZATIONS_Model
    {
        public long HItemID;
        public string HNumber = "";
        public string HName = "";
        public bool HStopflag;
    }
}

/*
 * Holds one base-data record's ID, code and name, which ClsGy_BaseData_View.GetInfo fills.
 */
using System;

namespace Model
{
    /// <summary>
    /// 基础资料（代码、名称）
    /// </summary>
    public class ClsGy_BaseData_Model
    {
        public long HItemID;
        public string HNumber = "";
        public string HName = "";
    }
}

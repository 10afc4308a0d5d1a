/*
 * Serves as the base for base-data maintenance classes. It owns a ClsCN connection and the
 * item-key and title fields, and its virtual AddNew, ModifyByID and HavParentCode all return false
 * until a subclass overrides them.
 */
using System;
using SQLHelper;

namespace DBUtility
{
    /// <summary>
    /// 基础资料维护基类
    /// </summary>
    public class ClsGy_Base_Ctl
    {
        protected ClsCN oCn = new ClsCN();
        public string MvarItemKey = "";
        public string MvarReportTitle = "";

        public ClsGy_Base_Ctl()
        {
        }

        public virtual bool AddNew()
        {
            return false;
        }

        public virtual bool ModifyByID(long sItemID)
        {
            return false;
        }

        /// <summary>
        /// 代码是否已被其它资料使用
        /// </summary>
        public virtual bool HavParentCode(string sCode, long sItemID)
        {
            // Returning false reports the code as unused, so a subclass that does not override
            // this accepts any code.
            return false;
        }
    }
}

/*
 * Serves as the base for bill classes. It creates a ClsCN connection and holds table-name, title
 * and type fields that subclasses fill in. Its virtual add, modify, show and delete methods all
 * refuse and write a message to sReturn, while DeleteRelation succeeds with nothing to do. A
 * subclass therefore overrides only the actions its bill supports.
 */
using System;
using SQLHelper;

namespace DBUtility
{
    /// <summary>
    /// 单据基类
    /// </summary>
    public class ClsXt_BaseBill
    {
        #region 构造函数

        public ClsCN oCn = new ClsCN();
        public string MvarItemKey = "";
        public string MvarItemKeySub = "";
        public string MvarItemKeySub2 = "";
        public string MvarItemKeySub3 = "";
        public string MvarItemKeySub4 = "";
        public string MvarItemKeyForWeb = "";
        public string MvarItemKeySubForWeb = "";
        public string MvarReportTitle = "";
        public string BillType = "";
        public string HBillSubType = "";

        public ClsXt_BaseBill()
        {
        }

        #endregion

        #region 单据方法，不同的单据重写override

        public virtual bool AddBill(ref string sReturn)
        {
            // Add, modify and delete build their refusal message from MvarReportTitle, so a
            // subclass should set the title first.
            sReturn = MvarReportTitle + "不能新增！";
            return false;
        }

        public virtual bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            sReturn = MvarReportTitle + "不能修改！";
            return false;
        }

        public virtual bool ShowBill(long lngBillKey, ref string sReturn)
        {
            // Unlike the other three refusals, this message does not use the title.
            sReturn = "单据未找到！";
            return false;
        }

        public virtual bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            sReturn = MvarReportTitle + "不能删除！";
            return false;
        }

        /// <summary>
        /// 删除单据与源单的关联；本基类的单据没有源单回写
        /// </summary>
        public virtual bool DeleteRelation(ref string sReturn, long lngBillKey)
        {
            // Returns true without touching sReturn, so a caller sees success and keeps whatever
            // message it passed in.
            return true;
        }

        #endregion
    }
}

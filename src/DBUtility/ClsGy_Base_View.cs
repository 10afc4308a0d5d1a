/*
 * Base for looking up one basic-data record. Subclasses override the GetInfo methods, which return
 * false here. RefreshView runs SQLName with MvarItemKey as its second argument and shows the rows
 * in a single-select help dialog titled MvarReportTitle. When the user confirms a row, it passes
 * that row's HItemID to GetInfoByID.
 */
using System;
using System.Data;

namespace DBUtility
{
    /// <summary>
    /// 基础资料查询基类
    /// </summary>
    public class ClsGy_Base_View
    {
        public string MvarItemKey = "";
        public string MvarReportTitle = "";
        public string SQLName = "";
        public string SQLList = "";
        public string SQLNameForDown = "";
        public string SQLOrderForDown = "";
        public string SQLWhereForDown = "";
        public string ViewNameForWeb = "";

        public ClsGy_Base_View()
        {
        }

        /// <summary>
        /// Overridden to load the record. RefreshView returns whatever this returns, so the base
        /// version makes every pick report failure.
        /// </summary>
        public virtual bool GetInfoByID(long sItemID)
        {
            return false;
        }

        public virtual bool GetInfoByNumber(string sNumber)
        {
            return false;
        }

        public virtual bool GetInfo(DataSet ds)
        {
            return false;
        }

        /// <summary>
        /// 帮助列表中列出SQLName的记录，确定后按选中行的HItemID取资料
        /// </summary>
        public bool RefreshView()
        {
            SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
            DataSet ds = oCn.RunProcReturn(SQLName, MvarItemKey);
            // The connection is released before the dialog opens, so it is not held while the user
            // chooses.
            oCn.CnDispose();
            frmHlpBillList oFrm = new frmHlpBillList();
            oFrm.Text = MvarReportTitle;
            oFrm.lblCaption.Text = MvarReportTitle;
            oFrm.grdMain.MultiSelect = false;
            oFrm.grdMain.DataSource = ds.Tables[0];
            oFrm.ShowDialog();
            // A choice counts only when the dialog closed with OK and a row is selected. Otherwise
            // lItemID stays 0 and the && skips GetInfoByID.
            bool bChosen = oFrm.OKTag == Pub_Class.ClsPub.Enum_OKTag.OK && oFrm.grdMain.SelectedRows.Count > 0;
            long lItemID = bChosen ? Pub_Class.ClsPub.isLong(oFrm.grdMain.SelectedRows[0].Cells[oFrm.Fun_GetCol("HItemID")].Value) : 0;
            // The dialog is disposed only after the selected cell has been read.
            oFrm.Dispose();
            return bChosen && GetInfoByID(lItemID);
        }
    }
}

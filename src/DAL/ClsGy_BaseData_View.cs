/*
 * Looks up simple code-and-name base data. The constructor stores the table or view name and title
 * and builds the list query SQLName. GetInfoByID and GetInfoByNumber select from that same source
 * and pass the DataSet to GetInfo, which copies the first row into oModel.
 */
using System;
using System.Data;
using Pub_Class;
using SQLHelper;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 查询条件中F7所用的基础资料（代码、名称）
    /// </summary>
    public class ClsGy_BaseData_View : ClsGy_Base_View
    {
        public Model.ClsGy_BaseData_Model oModel = new Model.ClsGy_BaseData_Model();
        private ClsCN oCn = new ClsCN();

        public ClsGy_BaseData_View(string sItemKey, string sReportTitle)
        {
            MvarItemKey = sItemKey;
            MvarReportTitle = sReportTitle;
            // The title becomes column aliases, so ("Gy_Group", "班组") gives "Select
            // HItemID,HNumber 班组代码,HName 班组 from Gy_Group where HStopflag=0 Order by HNumber ".
            SQLName = "Select HItemID,HNumber " + sReportTitle + "代码,HName " + sReportTitle + " from " + sItemKey + " where HStopflag=0 Order by HNumber ";
        }

        public override bool GetInfoByID(long sItemID)
        {
            DataSet DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID=" + sItemID.ToString(), MvarItemKey);
            // The short-circuit lets GetInfo read row 0 only when a row exists; with no match it
            // returns false and leaves oModel as it was.
            return DS.Tables[0].Rows.Count > 0 && GetInfo(DS);
        }

        public override bool GetInfoByNumber(string sNumber)
        {
            // A null number is searched as empty, and single quotes are doubled, so O'Neil is sent
            // as 'O''Neil'.
            DataSet DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + (sNumber ?? "").Replace("'", "''") + "'", MvarItemKey);
            return DS.Tables[0].Rows.Count > 0 && GetInfo(DS);
        }

        public override bool GetInfo(DataSet DS)
        {
            // A fresh model per call stops fields of an earlier record from carrying over; only
            // the first row is read when several match.
            oModel = new Model.ClsGy_BaseData_Model();
            oModel.HItemID = ClsPub.isLong(DS.Tables[0].Rows[0]["HItemID"]);
            oModel.HNumber = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HNumber"]);
            oModel.HName = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HName"]);
            return true;
        }
    }
}

/*
 * Stores one record of Sc_ICMOBillQualityStatus_Tmp, keyed by HInterID, using SQL built as strings
 * and run over the inherited oCn connection. The public omodel instance is the shared state:
 * ShowBill copies a database row into it, and AddBill and ModifyBill read their values from it.
 * Callers therefore load or fill omodel before saving. AddBill and ModifyBill each run inside a
 * transaction that is committed on success, or rolled back before the exception is rethrown;
 * ShowBill reads without one. Text fields pass through SqlStr before they are placed between
 * quotes.
 */
using System;
using System.Data;
using Pub_Class;
using Model;
using DBUtility;

namespace DAL
{
	/// <summary>
	/// 生产质量状态临时表
	/// </summary>
	public class ClsSc_ICMOBillQualityStatus_Tmp : ClsXt_BaseBill
	{
        /// <summary>
        /// 定义数据模型
        /// </summary>
        public Model.ClsSc_ICMOBillQualityStatus_Tmp omodel = new Model.ClsSc_ICMOBillQualityStatus_Tmp();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ClsSc_ICMOBillQualityStatus_Tmp()
        {
            // MvarItemKey holds the main table name, which the SQL below also spells out
            // literally. The four sub keys are set empty.
            MvarItemKeySub = "";
            MvarItemKeySub2 = "";
            this.MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Sc_ICMOBillQualityStatus_Tmp";
            MvarReportTitle = "生产质量状态临时表";

            // BillType is passed to ClsPub.CreateBillID when a new HInterID is allocated, and it
            // is written as HBillType on insert.
            BillType = "3723";
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~ClsSc_ICMOBillQualityStatus_Tmp()
        {
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlStr(string sValue)
        {
            // Null becomes an empty string. Otherwise every single quote is doubled, so A'B
            // becomes A''B and stays one SQL literal once it is wrapped in quotes.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        /// <summary>
        /// 修改单据
        /// </summary>
        /// <param name="lngBillKey">单据内码</param>
        /// <param name="sReturn">返回参数</param>
        /// <returns></returns>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The update and DeleteRelation share one transaction, so a failure in either one
                // rolls back both.
                oCn.BeginTran();

                // Numeric fields are written unquoted through ToString, and text fields are quoted
                // after SqlStr. HInterID, HBillType, HMaker and HMakeDate are left untouched. The
                // WHERE clause uses lngBillKey, not omodel.HInterID, so the key the caller passes
                // decides which row changes.
                oCn.RunProc("UpDate Sc_ICMOBillQualityStatus_Tmp set  HReportEntryID=" + omodel.HReportEntryID.ToString()
                    + ",HSourceID=" +  omodel.HSourceID.ToString()
                    + ",HReportType=" +  omodel.HReportType.ToString()
                    + ",HBadReasonID=" +  omodel.HBadReasonID.ToString()
                    + ",HWasterReasonID=" +  omodel.HWasterReasonID.ToString()
                    + ",HBarCode='" +  SqlStr(omodel.HBarCode) + "'"
                    + ",HAddr='" +  SqlStr(omodel.HAddr) + "'"
                    + ",HSourceInterID=" +  omodel.HSourceInterID.ToString()
                    + ",HSourceEntryID=" +  omodel.HSourceEntryID.ToString()
                    + ",HSourceBillNo='" +  SqlStr(omodel.HSourceBillNo) + "'"
                    + ",HSourceBillType='" +  SqlStr(omodel.HSourceBillType) + "'"
                    + ",HSplitNO='" +  SqlStr(omodel.HSplitNO) + "'"
                    + ",HRelationInterID=" +  omodel.HRelationInterID.ToString()
                    + ",HRelationEntryID=" +  omodel.HRelationEntryID.ToString()
                    + ",HRelationBillNo='" +  SqlStr(omodel.HRelationBillNo) + "'"
                    
                    + " where HInterID=" + lngBillKey.ToString() + "");

                // DeleteRelation receives sReturn by reference, but any text it writes there is
                // replaced by the success message that follows.
                this.DeleteRelation(ref sReturn, lngBillKey);

                sReturn = "修改单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception Err)
            {
                // The error text is stored before the rollback and rethrow, so a caller that
                // catches the exception can still read it from sReturn.
                sReturn = Err.Message;
                oCn.RollBack();
                throw Err;
            }
        }

        /// <summary>
        /// 新增单据
        /// </summary>
        /// <param name="sReturn">返回参数</param>
        /// <returns></returns>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                // The new key is drawn before BeginTran and stored in omodel.HInterID, so after a
                // successful call omodel carries the id of the inserted row.
                omodel.HInterID = ClsPub.CreateBillID(this.BillType, ref ClsPub.sExeReturnInfo);
                oCn.BeginTran();
                // The values follow the order of the column list, which places HSplitNO before
                // HSourceBillType; keep both lists in step when adding a column. HBillType comes
                // from this.BillType, HMaker from the current user name and HMakeDate from
                // ClsPub.GetServerDate, not from omodel.
                oCn.RunProc("Insert Into Sc_ICMOBillQualityStatus_Tmp   (HInterID,HReportEntryID,HBillType,HSourceID,HReportType,HBadReasonID,HWasterReasonID,HBarCode,HAddr,HMaker,HMakeDate,HSourceInterID,HSourceEntryID,HSourceBillNo,HSplitNO,HSourceBillType,HRelationInterID,HRelationEntryID,HRelationBillNo)  values(" + omodel.HInterID.ToString() + "," + omodel.HReportEntryID.ToString() + ",'" + this.BillType + "'," + omodel.HSourceID.ToString() + "," + omodel.HReportType.ToString() + "," + omodel.HBadReasonID.ToString() + "," + omodel.HWasterReasonID.ToString() + ",'" + SqlStr(omodel.HBarCode) + "','" + SqlStr(omodel.HAddr) + "','" + SqlStr(ClsPub.CurUserName) + "','" + ClsPub.GetServerDate() + "'," + omodel.HSourceInterID.ToString() + "," + omodel.HSourceEntryID.ToString() + ",'" + SqlStr(omodel.HSourceBillNo) + "','" + SqlStr(omodel.HSplitNO) + "','" + SqlStr(omodel.HSourceBillType) + "'," + omodel.HRelationInterID.ToString() + "," + omodel.HRelationEntryID.ToString() + ",'" + SqlStr(omodel.HRelationBillNo) + "') ");
                sReturn = "新增单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception Err)
            {
                sReturn = Err.Message;
                oCn.RollBack();
                throw Err;
            }
        }

        /// <summary>
        /// 显示单据
        /// </summary>
        /// <param name="lngBillKey">单据内码</param>
        /// <param name="sReturn">返回参数</param>
        /// <returns></returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {

                DataSet ODS = new DataSet();

                // Looks up the row by HInterID; the result table is given the table's own name.
                ODS = oCn.RunProcReturn("Select * from Sc_ICMOBillQualityStatus_Tmp Where HInterID=" + lngBillKey.ToString() + "", "Sc_ICMOBillQualityStatus_Tmp");
                // When no row matches, the method returns false with a message instead of
                // throwing, and omodel keeps its previous contents.
                if (ODS.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // Only the first row is read. Each column is converted through the ClsPub helpers
                // isLong, isStrNull or isDate before it overwrites the matching omodel field.
                omodel.HInterID = ClsPub.isLong(ODS.Tables[0].Rows[0]["HInterID"]);
                omodel.HReportEntryID = ClsPub.isLong(ODS.Tables[0].Rows[0]["HReportEntryID"]);
                omodel.HBillType = ClsPub.isStrNull(ODS.Tables[0].Rows[0]["HBillType"]);
                omodel.HSourceID = ClsPub.isLong(ODS.Tables[0].Rows[0]["HSourceID"]);
                omodel.HReportType = ClsPub.isLong(ODS.Tables[0].Rows[0]["HReportType"]);
                omodel.HBadReasonID = ClsPub.isLong(ODS.Tables[0].Rows[0]["HBadReasonID"]);
                omodel.HWasterReasonID = ClsPub.isLong(ODS.Tables[0].Rows[0]["HWasterReasonID"]);
                omodel.HBarCode = ClsPub.isStrNull(ODS.Tables[0].Rows[0]["HBarCode"]);
                omodel.HAddr = ClsPub.isStrNull(ODS.Tables[0].Rows[0]["HAddr"]);
                omodel.HMaker = ClsPub.isStrNull(ODS.Tables[0].Rows[0]["HMaker"]);
                omodel.HMakeDate = ClsPub.isDate(ODS.Tables[0].Rows[0]["HMakeDate"]);
                omodel.HSourceInterID = ClsPub.isLong(ODS.Tables[0].Rows[0]["HSourceInterID"]);
                omodel.HSourceEntryID = ClsPub.isLong(ODS.Tables[0].Rows[0]["HSourceEntryID"]);
                omodel.HSourceBillNo = ClsPub.isStrNull(ODS.Tables[0].Rows[0]["HSourceBillNo"]);
                omodel.HSourceBillType = ClsPub.isStrNull(ODS.Tables[0].Rows[0]["HSourceBillType"]);
                omodel.HSplitNO = ClsPub.isStrNull(ODS.Tables[0].Rows[0]["HSplitNO"]);
                omodel.HRelationInterID = ClsPub.isLong(ODS.Tables[0].Rows[0]["HRelationInterID"]);
                omodel.HRelationEntryID = ClsPub.isLong(ODS.Tables[0].Rows[0]["HRelationEntryID"]);
                omodel.HRelationBillNo = ClsPub.isStrNull(ODS.Tables[0].Rows[0]["HRelationBillNo"]);

                sReturn = "显示单据成功！";

                return true;
            }
            catch (Exception Err)
            {
                // Unlike the save methods, there is no transaction to roll back here; the message
                // is set and the exception rethrown.
                sReturn = Err.Message;
                throw Err;
            }
        }
	}
}

/*
 * Reads and writes one planned-price bill header between the omodel object and the
 * Sc_PlanPriceBillMain table. AddBill inserts a new row, ModifyBill updates the row whose HInterID
 * matches the given key, and ShowBill loads a row back into omodel. Callers fill omodel before
 * AddBill or ModifyBill, and ShowBill overwrites omodel. Both writes run inside a transaction on
 * the inherited oCn: they commit on success, and on an exception they roll back, put the message
 * in sReturn and rethrow. Each statement is built by string concatenation, and every text value
 * passes through SqlText first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using SQLHelper;
using Model;
using Pub_Class;
using DBUtility;


namespace DAL
{
    public class ClsSc_PlanPriceBill : ClsXt_BaseBill
    {
        /// <summary>
        /// Header values shared by all three methods: ShowBill fills it, while AddBill and
        /// ModifyBill read it to build their SQL.
        /// </summary>
        public ClsSc_PlanPriceBillMain omodel = new ClsSc_PlanPriceBillMain();

        /// <summary>
        /// Detail-line collection; none of the methods in this class read or fill it.
        /// </summary>
        public System.Collections.Generic.List<ClsSc_PlanPriceBillSub> DetailColl = new System.Collections.Generic.List<ClsSc_PlanPriceBillSub>();

        public ClsSc_PlanPriceBill()
        {
            // The base class gets the detail and main table keys, the report title, and BillType
            // "3710". AddBill passes BillType to CreateBillID and stores it in HBillType.
            MvarItemKeySub = "Sc_PlanPriceBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Sc_PlanPriceBillMain";
            MvarReportTitle = "计划单价单";
            BillType = "3710";
        }


        /// <summary>
        /// The finalizer only drops the reference to the detail list.
        /// </summary>
        ~ClsSc_PlanPriceBill()
        {
            DetailColl = null;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil. Null is returned unchanged, and string concatenation then
        /// renders it as an empty literal ''.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                oCn.BeginTran();
                // Rewrites the editable header columns and the updater fields. HBillNo, HYear,
                // HPeriod, HMaker and HMakeDate are left as stored. Numeric fields are
                // concatenated without quotes, so each must format as a valid SQL number.
                oCn.RunProc("UpDate Sc_PlanPriceBillMain set  " +
                    "   HUser='" + SqlText(omodel.HUser) + "',HPicNo='" + SqlText(omodel.HPicNo) + "',HProductID=" + omodel.HProductID + ",HMaterID=" + omodel.HMaterID + ",HMaterID_PO=" + omodel.HMaterID_PO + ",HQty_M=" + omodel.HQty_M + ",HQty_J=" + omodel.HQty_J + ",HPicNo_PO='" + SqlText(omodel.HPicNo_PO) + "',HPrice_PO='" + omodel.HPrice_PO +
                    "',HGongyi='" + SqlText(omodel.HGongyi) + "',HPrice=" + omodel.HPrice + ",HLvyz=" + omodel.HLvyz + ",HXinyz=" + omodel.HXinyz + ",HZhus=" + omodel.HZhus + ",HChongc=" + omodel.HChongc + ",HJijg=" + omodel.HJijg + ",HLag=" + omodel.HLag + ",HYangh=" + omodel.HYangh + ",HPenq=" + omodel.HPenq + ",HPens=" + omodel.HPens + ",HQit=" + omodel.HQit +
                    ",HDate='" + omodel.HDate + "',HRemark='" + SqlText(omodel.HRemark) + "',HUpDater='" + SqlText(omodel.HUpDater) + "',HUpDateDate='" + omodel.HUpDateDate + "' where HInterID=" + lngBillKey);


                // Runs inside the same open transaction after the update. If it throws, the catch
                // rolls back the header update too.
                DeleteRelation(ref sReturn, lngBillKey);

                sReturn = "修改单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception err)
            {
                // The caller receives the message through sReturn and also gets the rethrown
                // exception, so it has to catch the exception as well.
                sReturn = err.Message;
                oCn.RollBack();
                throw err;
            }
        }

        public override bool AddBill(ref string sReturn)
        {
            try
            {
                // The new internal ID is requested before the transaction opens. It is written
                // into omodel, so the caller can read HInterID after a successful insert.
                omodel.HInterID = Pub_Class.ClsPub.CreateBillID(this.BillType, ref Pub_Class.ClsPub.sExeReturnInfo);

                oCn.BeginTran();

                // HMaker is the current user name and HMakeDate is the server's getdate(). HDate
                // is written in short date form. Columns that are not listed, such as the updater
                // and audit fields, are left to the table defaults.
                oCn.RunProc("Insert Into Sc_PlanPriceBillMain " +
                    "   (HBillType,HInterID,HBillNo,HDate,HPicNo,HYear,HPeriod,HMaker,HMakeDate,HRemark,HProductID,HMaterID,HMaterID_PO,HQty_M,HQty_J,HPicNo_PO,HPrice_PO,HGongyi,HPrice,HLvyz,HXinyz,HZhus,HChongc,HJijg,HLag,HYangh,HPenq,HPens,HQit,HUser) " +
                    "  values('" + BillType + "'," + omodel.HInterID + ",'" + SqlText(omodel.HBillNo) + "','" + omodel.HDate.ToShortDateString() + "','" + SqlText(omodel.HPicNo) + "'," + omodel.HYear + "," + omodel.HPeriod + ",'" + SqlText(Pub_Class.ClsPub.CurUserName) + "',getdate(),'" + SqlText(omodel.HRemark) + "'," + omodel.HProductID + "," + omodel.HMaterID +
                    "," + omodel.HMaterID_PO + "," + omodel.HQty_M + "," + omodel.HQty_J + ",'" + SqlText(omodel.HPicNo_PO) + "'," + omodel.HPrice_PO + ",'" + SqlText(omodel.HGongyi) + "'," + omodel.HPrice + "," + omodel.HLvyz + "," + omodel.HXinyz + "," + omodel.HZhus + "," + omodel.HChongc + "," + omodel.HJijg + ",'" + omodel.HLag + "'," + omodel.HYangh + "," + omodel.HPenq + "," + omodel.HPens +
                    "," + omodel.HQit + ",'" + SqlText(omodel.HUser) + "') ");

                sReturn = "新增单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                oCn.RollBack();
                throw err;
            }
        }

        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
         public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // lngBillKey is a long, so it is concatenated as a bare number.
                DataSet oDS1 = oCn.RunProcReturn("Select * from Sc_PlanPriceBillMain Where HInterID=" + lngBillKey, "Sc_PlanPriceBillMain");


                // With no matching row the method returns false with a message and omodel keeps
                // its previous values.
                if (oDS1.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // Only the first returned row is read. isLong and isDoule convert the cell values
                // into the model's numeric fields.
                omodel.HInterID = Pub_Class.ClsPub.isLong(oDS1.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = oDS1.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = Pub_Class.ClsPub.isDate(oDS1.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = Pub_Class.ClsPub.isLong(oDS1.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = Pub_Class.ClsPub.isLong(oDS1.Tables[0].Rows[0]["HPeriod"]);
                omodel.HRemark = oDS1.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HPicNo = oDS1.Tables[0].Rows[0]["HPicNo"].ToString().Trim();
                omodel.HPicNo_PO = oDS1.Tables[0].Rows[0]["HPicNo_PO"].ToString().Trim();
                omodel.HGongyi = oDS1.Tables[0].Rows[0]["HGongyi"].ToString().Trim();
                omodel.HUser = oDS1.Tables[0].Rows[0]["HUser"].ToString().Trim();

                omodel.HProductID = Pub_Class.ClsPub.isLong(oDS1.Tables[0].Rows[0]["HProductID"]);
                omodel.HMaterID = Pub_Class.ClsPub.isLong(oDS1.Tables[0].Rows[0]["HMaterID"]);
                omodel.HMaterID_PO = Pub_Class.ClsPub.isLong(oDS1.Tables[0].Rows[0]["HMaterID_PO"]);
                omodel.HQty_M = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HQty_M"]);
                omodel.HQty_J = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HQty_J"]);

                omodel.HPrice_PO = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HPrice_PO"]);
                omodel.HPrice = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HPrice"]);
                omodel.HLvyz = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HLvyz"]);
                omodel.HXinyz = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HXinyz"]);
                omodel.HZhus = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HZhus"]);
                omodel.HChongc = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HChongc"]);
                omodel.HJijg = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HJijg"]);
                omodel.HLag = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HLag"]);
                omodel.HYangh = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HYangh"]);
                omodel.HPenq = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HPenq"]);
                omodel.HPens = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HPens"]);
                omodel.HQit = Pub_Class.ClsPub.isDoule(oDS1.Tables[0].Rows[0]["HQit"]);
            

                // Audit and status fields are kept as trimmed strings. A database NULL becomes an
                // empty string because DBNull.ToString() returns "".
                omodel.HMaker = oDS1.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = oDS1.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = oDS1.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = oDS1.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = oDS1.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = oDS1.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = oDS1.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = oDS1.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = oDS1.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = oDS1.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = oDS1.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = oDS1.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception err)
            {
                // Reading opens no transaction, so there is nothing to roll back. The message is
                // set and the exception is rethrown.
                sReturn = err.Message;
                throw err;
            }

        }
    }
}

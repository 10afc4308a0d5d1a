/*
 * Shows, deletes, approves and un-approves a bill stored as one Sc_MaterToSourceBillMain header
 * row plus Sc_MaterToSourceBillSub detail rows, all keyed by HInterID. ShowBill copies the header
 * into omodel and rebuilds DetailColl from the detail rows. DeleteBill, CheckBill and AbandonCheck
 * each work inside one transaction on the inherited oCn. Each runs a stored procedure whose first
 * result row carries HBack and HBackRemark, rolls back when that row is missing or HBack is "2",
 * and commits otherwise. Every method reports through the sReturn reference as well as its bool
 * result, and rethrows exceptions after copying their message there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DBUtility;
using Pub_Class;
using Model;
using System.Data;

namespace DAL
{
    public class ClsSc_MESMaterToSourceBill : ClsXt_BaseBill
    {
        public Model.ClsSc_MaterToSourceBillMain omodel = new ClsSc_MaterToSourceBillMain();
        /// <summary>
        /// This holds the detail rows of the bill last shown. ShowBill clears it and refills it.
        /// </summary>
        public List<ClsSc_MaterToSourceBillSub> DetailColl = new List<ClsSc_MaterToSourceBillSub>();
        public List<ClsSc_MaterToSourceBillSub_Item> DetailColl1 = new List<ClsSc_MaterToSourceBillSub_Item>();
        /// <summary>
        /// This names the header table and the detail table used by the deletes and status updates,
        /// and leaves the other detail-table keys empty. BillType and HBillSubType are given the
        /// same code.
        /// </summary>
        public ClsSc_MESMaterToSourceBill()
        {
            MvarItemKeySub = "Sc_MaterToSourceBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Sc_MaterToSourceBillMain";
            MvarReportTitle = "上料防错单";
            BillType = "3786";
            HBillSubType = "3786";
        }
        ~ClsSc_MESMaterToSourceBill()
        {
            DetailColl = null;
        }
        #region   显示单据
        public override bool ShowBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                DataSet DS;
                // The key is a long, so it is appended without quotes: 1001 gives "...Where
                // HInterID=1001". When no row is found, omodel and DetailColl are left as they
                // were.
                DS = oCn.RunProcReturn("Select * from Sc_MaterToSourceBillMain Where HInterID=" + lngBillKey.ToString(), "Sc_MaterToSourceBillMain");
                if (DS.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                // omodel is reused, not recreated, so each call overwrites the fields below in
                // place.
                omodel.HYear = ClsPub.isLong(DS.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(DS.Tables[0].Rows[0]["HPeriod"]);
                omodel.HBillType = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HInterID = ClsPub.isLong(DS.Tables[0].Rows[0]["HInterID"]);
                omodel.HDate = ClsPub.isDate(DS.Tables[0].Rows[0]["HDate"]);
                // HBillNo, HRemark and the audit columns from HBackDate to HDeleteMan (except
                // HCloseType) are kept as trimmed text through ToString. HDate instead goes
                // through ClsPub.isDate, and the other columns go through ClsPub helpers.
                omodel.HBillNo = DS.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(DS.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HCheckItemNowID = ClsPub.isLong(DS.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(DS.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(DS.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = DS.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBackRemark = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HBackRemark"]);
                omodel.HBackDate = DS.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = DS.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = DS.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = DS.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HMaker = DS.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = DS.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = DS.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = DS.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HCloseDate = DS.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = DS.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HCloseType = ClsPub.isBool(DS.Tables[0].Rows[0]["HCloseType"]);
                omodel.HDeleteDate = DS.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = DS.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                omodel.HMainSourceBillType = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HMainSourceBillType"]);
                omodel.HMainSourceInterID = ClsPub.isLong(DS.Tables[0].Rows[0]["HMainSourceInterID"]);
                omodel.HMainSourceEntryID = ClsPub.isLong(DS.Tables[0].Rows[0]["HMainSourceEntryID"]);
                omodel.HMainSourceBillNo = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HMainSourceBillNo"]);              
                omodel.HPrintQty = ClsPub.isLong(DS.Tables[0].Rows[0]["HPrintQty"]);
                omodel.HProcExchInterID = ClsPub.isLong(DS.Tables[0].Rows[0]["HProcExchInterID"]);
                omodel.HProcExchEntryID = ClsPub.isLong(DS.Tables[0].Rows[0]["HProcExchEntryID"]);
                omodel.HProcExchBillNo = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HProcExchBillNo"]);
                omodel.HICMOInterID = ClsPub.isLong(DS.Tables[0].Rows[0]["HICMOInterID"]);
                omodel.HICMOBillNo = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HICMOBillNo"]);
                omodel.HSourceID = ClsPub.isLong(DS.Tables[0].Rows[0]["HSourceID"]);

                omodel.HProcID = ClsPub.isLong(DS.Tables[0].Rows[0]["HProcID"]);
                omodel.HMaterID = ClsPub.isLong(DS.Tables[0].Rows[0]["HMaterID"]);
                omodel.HSourceBarCode = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HSourceBarCode"]);
                omodel.HEquipID = ClsPub.isLong(DS.Tables[0].Rows[0]["HEquipID"]);
                omodel.HWorkerID = ClsPub.isLong(DS.Tables[0].Rows[0]["HWorkerID"]);
                omodel.HWorkerBarCode = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HWorkerBarCode"]);
                omodel.HGroupID = ClsPub.isLong(DS.Tables[0].Rows[0]["HGroupID"]);

                // Detail rows are read in HEntryID order, so DetailColl keeps that order. A bill
                // with no detail rows still gives an empty list and a true result.
                DS = oCn.RunProcReturn("Select * from Sc_MaterToSourceBillSub Where HInterID=" + lngBillKey.ToString() + " order by HEntryID ", "Sc_MaterToSourceBillSub");
                // Clearing first stops repeated ShowBill calls on the same object from mixing one
                // bill's entries into another's.
                DetailColl.Clear();
                for (int i = 0; i < DS.Tables[0].Rows.Count; i++)
                {
                    ClsSc_MaterToSourceBillSub oSub = new ClsSc_MaterToSourceBillSub();
                    oSub.HInterID = ClsPub.isLong(DS.Tables[0].Rows[i]["HInterID"]);
                    oSub.HBillNo_bak = ClsPub.isStrNull(DS.Tables[0].Rows[i]["HBillNo_bak"]);
                    oSub.HEntryID = ClsPub.isLong(DS.Tables[0].Rows[i]["HEntryID"]);
                    oSub.HSourceInterID = ClsPub.isLong(DS.Tables[0].Rows[i]["HSourceInterID"]);
                    oSub.HSourceEntryID = ClsPub.isLong(DS.Tables[0].Rows[i]["HSourceEntryID"]);
                    oSub.HSourceBillType = DS.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    oSub.HSourceBillNo = DS.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    oSub.HRelationQty = ClsPub.isDoule(DS.Tables[0].Rows[i]["HRelationQty"]);
                    oSub.HRelationMoney = ClsPub.isDoule(DS.Tables[0].Rows[i]["HRelationMoney"]);
                    oSub.HCloseMan = ClsPub.isStrNull(DS.Tables[0].Rows[i]["HCloseMan"]);
                    oSub.HCloseType = ClsPub.isBool(DS.Tables[0].Rows[i]["HCloseType"]);
                    oSub.HEntryCloseDate = ClsPub.isDate(DS.Tables[0].Rows[i]["HEntryCloseDate"]);
                    oSub.HRemark = DS.Tables[0].Rows[i]["HRemark"].ToString().Trim();
                    // From HMaterID on, each cell is turned into a string before the ClsPub
                    // conversion, unlike the earlier fields, which pass the raw cell.
                    oSub.HMaterID = ClsPub.isLong(DS.Tables[0].Rows[i]["HMaterID"].ToString());
                    oSub.HUnitID = ClsPub.isLong(DS.Tables[0].Rows[i]["HUnitID"].ToString());
                    oSub.HQty = ClsPub.isSingle(DS.Tables[0].Rows[i]["HQty"].ToString());
                    oSub.HPieceQty = ClsPub.isSingle(DS.Tables[0].Rows[i]["HPieceQty"].ToString());
                    oSub.HScanDate = ClsPub.isDate(DS.Tables[0].Rows[i]["HScanDate"].ToString());
                    oSub.HBarCode = ClsPub.isStrNull(DS.Tables[0].Rows[i]["HBarCode"]);
                    oSub.HBarCode_Pack = ClsPub.isStrNull(DS.Tables[0].Rows[i]["HBarCode_Pack"]);

                    DetailColl.Add(oSub);
                }             
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception E)
            {
                // sReturn receives the exception text before the rethrow, so a caller that catches
                // the exception can still read the message.
                sReturn = E.Message;               
                throw E;
            }
        }
        #endregion
        #region  单据删除
        public override bool DeleteBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // Every step below shares this transaction, so a refused check or a thrown error
                // rolls back any relation change and deletion made so far.
                oCn.BeginTran();
                //单据删除验证
                DataSet ODataSet;
                // This control procedure decides whether the bill may be deleted. Its first row
                // must exist, and an HBack of "2" refuses the delete with HBackRemark as the
                // reason returned in sReturn.
                ODataSet = oCn.RunProcReturn("exec h_p_Sc_MaterToSourceBill_DelCtrl @HInterId=" + lngBillKey.ToString(), "h_p_Sc_MaterToSourceBill_DelCtrl");
                if (ODataSet == null || ODataSet.Tables[0].Rows.Count <= 0)
                {
                    sReturn = "无验证数据！";
                    oCn.RollBack();
                    return false;
                }
                if (ClsPub.isStrNull(ODataSet.Tables[0].Rows[0]["HBack"]) == "2")
                {
                    sReturn = ClsPub.isStrNull(ODataSet.Tables[0].Rows[0]["HBackRemark"]);
                    oCn.RollBack();
                    return false;
                }
                //单据删除前执行信息修改语句：

                oCn.RunProc("exec h_p_Sc_MaterToSourceBill_DelRelation @HInterId=" + lngBillKey.ToString());
                // The relation procedure runs while header and details still exist. Then the
                // detail rows go before the header row, both matched on HInterID, and the
                // procedure's result is not checked here.
                oCn.RunProc("Delete From " + MvarItemKeySub + "  where HInterID=" + lngBillKey.ToString());
                oCn.RunProc("Delete From " + MvarItemKey + "  where HInterID=" + lngBillKey.ToString());
                // The message is set before Commit. If Commit throws, the catch replaces it with
                // the exception text and rolls back.
                sReturn = "删除单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                oCn.RollBack();               
                throw E;
            }
        }
        #endregion
        //审核单据
        public bool CheckBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // The checker name has its quotes doubled before it is written, so O'K is stored
                // as O''K. GetServerDate(-1) supplies the HCheckDate text.
                String strChecker = ClsPub.CurUserName;
                String sDate = ClsPub.GetServerDate(-1);
                oCn.BeginTran();            
                // The approval update is written first, but inside the transaction. A refusal from
                // AddRelation below therefore also undoes HBillStatus '2' and the checker fields.
                oCn.RunProc(" Update " + MvarItemKey + " set HBillStatus='2', HChecker='" + (strChecker ?? "").Replace("'", "''") + "',HCheckDate='" + (sDate ?? "").Replace("'", "''") + "' Where HInterID=" + lngBillKey.ToString());

                DataSet ODataSet;
                ODataSet = oCn.RunProcReturn("exec h_p_Sc_MaterToSourceBill_AddRelation @HInterId=" + lngBillKey.ToString(), "h_p_Sc_MaterToSourceBill_AddRelation");
                if (ODataSet == null || ODataSet.Tables[0].Rows.Count <= 0)
                {
                    sReturn = "无验证数据！";
                    oCn.RollBack();
                    return false;
                }
                if (ClsPub.isStrNull(ODataSet.Tables[0].Rows[0]["HBack"]) == "2")
                {
                    sReturn = ClsPub.isStrNull(ODataSet.Tables[0].Rows[0]["HBackRemark"]);
                    oCn.RollBack();
                    return false;
                }
                oCn.Commit();
                // On success sReturn is emptied rather than given a message.
                sReturn = "";
                return true;
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                oCn.RollBack();
                throw E;
            }
        }
        //弃审单据
        public bool AbandonCheck(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                String strChecker = Pub_Class.ClsPub.CurUserName;
                String sDate = Pub_Class.ClsPub.GetServerDate(-1);
                oCn.BeginTran();               

                // Un-approval resets HBillStatus to '1' and clears HChecker and HCheckDate inside
                // the transaction. It then runs the same relation procedure DeleteBill uses, but
                // here its result row is checked.
                oCn.RunProc(" Update " + MvarItemKey + " set HBillStatus='1', HChecker='',HCheckDate=null Where HInterID=" + lngBillKey.ToString());
                DataSet ODataSet;

                ODataSet = oCn.RunProcReturn("exec h_p_Sc_MaterToSourceBill_DelRelation @HInterId=" + lngBillKey.ToString(), "h_p_Sc_MaterToSourceBill_DelRelation");
                // A missing result or HBack "2" rolls back the status reset, so the bill stays
                // approved.
                if (ODataSet == null || ODataSet.Tables[0].Rows.Count <= 0)
                {
                    sReturn = "无验证数据！";
                    oCn.RollBack();
                    return false;
                }
                if (ClsPub.isStrNull(ODataSet.Tables[0].Rows[0]["HBack"]) == "2")
                {
                    sReturn = ClsPub.isStrNull(ODataSet.Tables[0].Rows[0]["HBackRemark"]);
                    oCn.RollBack();
                    return false;
                }
                oCn.Commit();
                sReturn = "";
                return true;
            }
            catch (Exception E)
            {
                sReturn = E.Message;              
                oCn.RollBack();
                throw E;
            }
        }
    }
}

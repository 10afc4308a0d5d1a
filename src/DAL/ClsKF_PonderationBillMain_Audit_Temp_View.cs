/*
 * Runs the queries behind a barcode audit temporary table, KF_PonderationBillMain_Audit_Temp, and
 * related inventory views and procedures. Every query goes through RunProcReturn on a ClsCN
 * helper, with ClsPub.sExeReturnInfo passed by ref. Most DataSet methods return null when the
 * first table has no rows, so callers test for null rather than for an empty table. The check
 * methods compare quantities from one or two result sets and report the allowed or expected amount
 * through a ref argument. GetInfo loads row 0 of a DataSet into omodel, so it must run after a
 * query such as GetInfoByID or GetInfoByNumber has produced that DataSet.
 */
using System;
using System.Linq;
using SQLHelper;
using Pub_Class;
using DBUtility;
using Model;
using System.Data;

namespace DAL
{
     /// <summary>
     /// Overrides GetInfoByID, GetInfoByNumber and GetInfo from ClsGy_Base_View, and adds
     /// bill-scoped view queries and quantity checks.
     /// </summary>
     public class ClsKF_PonderationBillMain_Audit_Temp_View:ClsGy_Base_View
     {
        /// <summary>
        /// Holds the record last loaded by GetInfo; each successful load replaces it with a new
        /// instance, so a reference taken earlier keeps the previous record's values.
        /// </summary>
        public ClsKF_PonderationBillMain_Audit_Temp omodel = new ClsKF_PonderationBillMain_Audit_Temp();
        /// <summary>
        /// Shared by every query here except CheckICInventory_FIFO_Tmp, which opens, closes and
        /// disposes a ClsCN of its own.
        /// </summary>
        ClsCN oCn = new ClsCN();
        public ClsKF_PonderationBillMain_Audit_Temp_View()
        {
            this.MvarReportTitle = "出入库条码稽核临时表";
            // MvarItemKey is concatenated as the table name into the queries of GetInfoByID and
            // GetInfoByNumber, so changing it retargets both.
            this.MvarItemKey = "KF_PonderationBillMain_Audit_Temp";
            this.SQLName = "Select HItemID from KF_PonderationBillMain_Audit_Temp Order by HItemID ";
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal in the built SQL
        /// text, e.g. O'Neil becomes O''Neil; null comes back as null, which string concatenation
        /// renders as empty text.
        /// </summary>
        private static string SqlStr(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Only suppresses finalization; oCn is left as it is.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// sRelQty is both input and output: its incoming value is sent to the procedure as the
        /// last argument. An empty first table means the check passed, so the method returns true
        /// and leaves sRelQty unchanged. Any returned row means failure: sRelQty is replaced by
        /// HQtyMust from row 0 and the method returns false.
        /// </summary>
        public bool CheckQtyByBarCodeBill(long InterID, string sBillType, string sBatchNo, string sBarCode, ref double sRelQty)
        {
            try
            {
                DataSet OleDsOne = oCn.RunProcReturn("exec h_p_Kf_CheckBarCodeQty " + InterID + ",'" + SqlStr(sBillType) + "','" + SqlStr(sBatchNo) + "','"+SqlStr(sBarCode)+"',"+sRelQty, "h_p_Kf_CheckBarCodeQty", ref ClsPub.sExeReturnInfo);
                if (OleDsOne.Tables[0].Rows.Count == 0)
                {
                    return true;
                }
                double MRelQty = 0;
                MRelQty = ClsPub.isDoule(OleDsOne.Tables[0].Rows[0]["HQtyMust"]);
                sRelQty = MRelQty;
                return false;
            }
            catch (Exception e)
            {
                // The ref value is zeroed before rethrowing, so a caller that catches the
                // exception never sees a stale quantity.
                sRelQty = 0;
                throw e;
            }
        }

        /// <summary>
        /// Checks a requested quantity against two inventory sources for the same barcode,
        /// warehouse, place and batch. If either source returns no row, the result is false with
        /// sRelQty 0. Otherwise it returns true only when sQty is at most both quantities; on
        /// failure sRelQty carries the quantity chosen by the branch that matched.
        /// </summary>
        public bool CheckQtyByBarCode(string sBarCode, long HWHID, long HSPID, string sBatchNo, double sQty,ref double sRelQty)
        {
            try
            {
                DataSet OleDsWMS = oCn.RunProcReturn("exec h_p_KF_ICInventory_WMS '" + SqlStr(sBarCode) + "'," + HWHID + "," + HSPID + ",'" + SqlStr(sBatchNo) + "'", "h_p_KF_ICInventory_WMS", ref ClsPub.sExeReturnInfo);
                DataSet OleDsK3 = oCn.RunProcReturn("exec h_p_k3_icinventory '" + SqlStr(sBarCode) + "'," + HWHID + "," + HSPID, "h_p_k3_icinventory", ref ClsPub.sExeReturnInfo);
                if (OleDsWMS.Tables[0].Rows.Count == 0 || OleDsK3.Tables[0].Rows.Count == 0)
                {
                    sRelQty = 0;
                    return false;
                }
                double MRelQtyWMS = 0;
                double MRelQtyK3 = 0;

                MRelQtyWMS = ClsPub.isDoule(OleDsWMS.Tables[0].Rows[0]["HQty"]);
                MRelQtyK3 = ClsPub.isDoule(OleDsK3.Tables[0].Rows[0]["HQty"]);

                // Branches in order: sQty=10 with WMS 8 and K3 7 takes the first branch and
                // reports 7 (the K3 value); with WMS 8 and K3 12 the second reports 8; with WMS 15
                // and K3 6 the third reports 6.
                if (sQty > MRelQtyWMS && sQty > MRelQtyK3)
                {
                    sRelQty = MRelQtyK3;
                    return false;
                }
                if (sQty > MRelQtyWMS && sQty <= MRelQtyK3)
                {
                    sRelQty = MRelQtyWMS;
                    return false;
                }
                if (sQty <= MRelQtyWMS && sQty > MRelQtyK3)
                {
                    sRelQty = MRelQtyK3;
                    return false;
                }
                // Reached only when sQty is at most both quantities, e.g. 10 against 15 and 12, so
                // the requested amount is echoed back as allowed.
                sRelQty = sQty;
                return true;
            }
            catch (Exception e)
            {
                sRelQty = 0;
                throw e;
            }
        }

        /// <summary>
        /// HWHID and HSPID go in as a hint and come back as the warehouse and place resolved by the
        /// first procedure. The first procedure must run before the second, because the second is
        /// called with the resolved IDs. If the first returns nothing, the refs keep their input
        /// values. If the second returns nothing, the refs have already been overwritten even
        /// though the result is false.
        /// </summary>
        public bool CheckQtyByBarCode(long InterID, string sBillType,string sBarCode, ref long HWHID, ref long HSPID, double sQty, ref double sRelQty)
        {
            try
            {
                DataSet OleDsWMS = oCn.RunProcReturn("exec h_p_KF_ICInventory_WMS_GetWHAndSP_Audit " + InterID + ",'" + SqlStr(sBillType) + "','" + SqlStr(sBarCode) + "'," + HWHID + "," + HSPID, "h_p_KF_ICInventory_WMS_GetWHAndSP_Audit", ref ClsPub.sExeReturnInfo);
               
                if (OleDsWMS.Tables[0].Rows.Count == 0)
                {
                    sRelQty = 0;
                    return false;
                }
                double MRelQtyWMS = 0;
                MRelQtyWMS = ClsPub.isDoule(OleDsWMS.Tables[0].Rows[0]["HKFQty"]);
                // Overwrites the caller's IDs before the second query is built, so that query and
                // the caller both see the resolved warehouse and place.
                HWHID = ClsPub.isLong(OleDsWMS.Tables[0].Rows[0]["HWhID"]);
                HSPID = ClsPub.isLong(OleDsWMS.Tables[0].Rows[0]["HSPID"]);
                DataSet OleDsK3 = oCn.RunProcReturn("exec h_p_K3_ICInventory_WMS_GetWHAndSP_Audit " + InterID + ",'" + SqlStr(sBillType) + "','" + SqlStr(sBarCode) + "'," + HWHID + "," + HSPID, "h_p_K3_ICInventory_WMS_GetWHAndSP_Audit", ref ClsPub.sExeReturnInfo);
                if (OleDsK3.Tables[0].Rows.Count == 0)
                {
                    sRelQty = 0;
                    return false;
                }

                double MRelQtyK3 = 0;
                MRelQtyK3 = ClsPub.isDoule(OleDsK3.Tables[0].Rows[0]["HKFQty"]);
                // Same three-branch comparison as the other overload, here on the HKFQty columns
                // of the two results.
                if (sQty > MRelQtyWMS && sQty > MRelQtyK3)
                {
                    sRelQty = MRelQtyK3;
                    return false;
                }
                if (sQty > MRelQtyWMS && sQty <= MRelQtyK3)
                {
                    sRelQty = MRelQtyWMS;
                    return false;
                }
                if (sQty <= MRelQtyWMS && sQty > MRelQtyK3)
                {
                    sRelQty = MRelQtyK3;
                    return false;
                }
                sRelQty = sQty;
                return true;
            }
            catch (Exception e)
            {
                sRelQty = 0;
                throw e;
            }
        }

        public bool CheckInfoByBarCode_Audit(long HInterID, string sBarCode)
        {
            try
            {
                // Returns true when the procedure yields at least one row for this bill and
                // barcode, and false for an empty first table; the rows' content is not read.
                DataSet OleDsOne = oCn.RunProcReturn("exec h_p_KF_CheckInfoByBarCode_Audit " + HInterID.ToString() + ",'" + SqlStr(sBarCode) + "'", "h_p_KF_CheckInfoByBarCode_Audit", ref ClsPub.sExeReturnInfo);

                if (OleDsOne.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception E)
            {
                throw E;
            }
        }
        /// <summary>
        /// 单品读取具体单据记录
        /// </summary>
        /// <param name="sItemID">要读取的ID</param>
        /// <returns></returns>
        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                // The numeric ID is written inside quotes, so the comparison relies on the
                // database converting the literal; when several rows match, GetInfo reads only the
                // first.
                DataSet OleDs = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return GetInfo(OleDs);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 根据InterID取得单据信息
        /// </summary>
        /// <returns></returns>
        public DataSet GetInfoByID_View_Check(long HInterID, string sBillType,string sWhere)
        {
            try
            {
                // sWhere is appended verbatim after the bill type condition, so it is either empty
                // or a fragment starting with a connector such as "and ...".
                DataSet OleDs = oCn.RunProcReturn("Select * from h_v_KF_PonderationBillMain_Audit_Temp_Wh_SP Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' " + sWhere, "h_v_KF_PonderationBillMain_Audit_Temp_Wh_SP", ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 根据InterID取得单据信息
        /// </summary>
        /// <returns></returns>
        public DataSet GetInfoByID_View_CheckStcok(long HInterID, string sBillType, string sWhere)
        {
            try
            {
                // Only the bill ID and bill type reach the procedure; a null return means the
                // first result table was empty.
                DataSet OleDs = oCn.RunProcReturn("exec h_p_KF_PonderationBillMain_Audit_Temp_CheckStock " + HInterID.ToString() + ",'"+SqlStr(sBillType)+"'", "h_p_KF_PonderationBillMain_Audit_Temp_CheckStock", ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 根据InterID取得单据信息 库存先进先出
        /// </summary>
        public DataSet GetInfoByID_View_FIFO(long HInterID, string sBillType, string sWhere)
        {
            try
            {
                // Same filtering as GetInfoByID_View_Check, but against the FIFO temporary
                // inventory view.
                DataSet OleDs = oCn.RunProcReturn("select * from  h_v_Kf_ICInventory_FIFO_Tmp Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' " + sWhere, "h_v_Kf_ICInventory_FIFO_Tmp", ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 根据InterID取得单据信息 库存先进先出
        /// </summary>
        public DataSet GetInfoByID_View_FIFO(long HInterID, string sBillType, long HMaterID,string sWhere)
        {
            try
            {
                // sWhere follows the material ID with no separating space, so a non-empty fragment
                // must begin with a space, e.g. " and HBatchNo='B1'".
                DataSet OleDs = oCn.RunProcReturn("select * from  h_v_Kf_ICInventory_FIFO_Tmp_New Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "'  and HMaterID=" + HMaterID.ToString() + sWhere, "h_v_Kf_ICInventory_FIFO_Tmp_New", ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 根据InterID取得条码信息
        /// </summary>
        public DataSet GetBarCodeByID_View(long HInterID, string sBillType, long HMaterID, string sWhere)
        {
            try
            {
                // Rows whose HQty is zero are excluded; as in the FIFO overload, sWhere is joined
                // to the material ID without a space.
                DataSet OleDs = oCn.RunProcReturn("Select * from KF_PonderationBillMain_Audit_Temp Where HQty<>0 and HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' and HMaterID=" + HMaterID.ToString() + sWhere, "KF_PonderationBillMain_Audit_Temp", ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 根据InterID取得条码信息
        /// </summary>
        public DataSet GetBarCodeByID_View(long HInterID, string sBillType, long HMaterID,long HWhID,long HSPID,long HSCWhID,long HSCSPID, string HBatchNo, long HSourceInterID, long HSourceEntryID,string sWhere)
        {
            try
            {
                // An empty batch number makes the condition ''='' true, so every batch matches;
                // "B01" matches only that batch, and null behaves like empty because SqlStr
                // returns null. Rows are summed per batch, barcode, warehouse and place pair, and
                // sWhere sits before the Group by, so it can only add filter conditions.
                DataSet OleDs = oCn.RunProcReturn("Select HBatchNo,HBarCode,HWHID,HStockPlaceID,HSCWHID,HOutStockPlaceID,sum(HQty) HQty from KF_PonderationBillMain_Audit_Temp Where HQty<>0 and HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' and HMaterID=" + HMaterID.ToString()  + " and (HBatchNo='" + SqlStr(HBatchNo) + "' or '" + SqlStr(HBatchNo)+"' ='') and HSourceInterID=" + HSourceInterID.ToString() + " and HSourceEntryID=" + HSourceEntryID.ToString()+sWhere + " Group by HBatchNo,HBarCode,HWHID,HStockPlaceID,HSCWHID,HOutStockPlaceID", "KF_PonderationBillMain_Audit_Temp", ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 根据条码读取记录
        /// </summary>
        /// <param name="sNumber">要读取的条码</param>
        /// <returns></returns>
        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                // Looks up by HBarCode; if the barcode appears on several rows, only the first is
                // loaded into omodel.
                DataSet OleDs = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HBarCode='" + SqlStr(sNumber) + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return GetInfo(OleDs);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 读取记录
        /// 需要先调用GetInfoByNumber(根据单号读取),实始化DataSet,再调用此函数
        /// </summary>
        /// <param name="Ds"></param>
        /// <returns></returns>
        public override bool GetInfo(DataSet Ds)
        {
            try
            {
                // Precondition: Tables[0] has at least one row and every column read below; a
                // missing column or an empty table raises an exception, which is rethrown after
                // omodel has already been replaced by an empty instance.
                omodel = new ClsKF_PonderationBillMain_Audit_Temp();
                omodel.HItemID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HItemID"]);
                omodel.HInterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HInterID"]);
                omodel.HBarCode = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBarCode"]);
                omodel.HMaterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HMaterID"]);
                omodel.HProcID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HProcID"]);
                omodel.HWhID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HWhID"]);
                omodel.HSCWHID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSCWHID"]);
                omodel.HStockPlaceID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HStockPlaceID"]);
                omodel.HOutStockPlaceID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HOutStockPlaceID"]);
                omodel.HGroupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HGroupID"]);
                omodel.HQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HQty"]);
                omodel.HPieceQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HPieceQty"]);
                omodel.HAddr = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HAddr"]);
                omodel.HAuditFlag = ClsPub.isBool(Ds.Tables[0].Rows[0]["HAuditFlag"]);
                omodel.HSourceBillType = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSourceBillType"]);
                omodel.HSourceInterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceInterID"]);
                omodel.HSourceEntryID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceEntryID"]);
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 根据InterID取得客户及条码信息
        /// </summary>
        public DataSet GetCusAndBarCodeByID_View(long HInterID,string sWhere)
        {
            try
            {
                // sWhere is appended straight after the numeric bill ID, so it must start with a
                // space and a connector.
                DataSet OleDs = oCn.RunProcReturn("Select * from h_v_K3_GetCusAndBarCodeList Where HInterID=" + HInterID.ToString() + sWhere, "h_v_K3_GetCusAndBarCodeList", ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 根据InterID取得单据信息
        /// </summary>
        /// <returns></returns>
        public DataSet GetInfoByID_View(long HInterID, string sBillType, string sWhere)
        {
            try
            {
                // Row-level view for one bill and bill type; GetInfoByID_View_Sum runs the same
                // filter against the summed view.
                DataSet OleDs = oCn.RunProcReturn("Select * from h_v_KF_PonderationBillMain_Audit_Temp Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' " + sWhere, "h_v_KF_PonderationBillMain_Audit_Temp", ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 根据InterID取得单据信息
        /// </summary>
        /// <returns></returns>
        public DataSet GetInfoByID_View_Sum(long HInterID, string sBillType, string sWhere)
        {
            try
            {
                // Same filter and null-on-empty rule as GetInfoByID_View, against the summed view.
                DataSet OleDs = oCn.RunProcReturn("Select * from h_v_KF_PonderationBillMain_Audit_Temp_Sum Where HInterID=" + HInterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' " + sWhere, "h_v_KF_PonderationBillMain_Audit_Temp_Sum", ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 根据单据类型取得单据信息
        /// </summary>
        /// <returns></returns>
        public DataSet GetInfoByID_View(string sBillType, string sWhere)
        {
            try
            {
                // No bill ID filter: every row of the offline view for this bill type is returned,
                // narrowed only by sWhere.
                DataSet OleDs = oCn.RunProcReturn("Select * from h_v_KF_PonderationBillMain_Audit_Temp_OffLine Where  HBillType='" + SqlStr(sBillType) + "' " + sWhere, "h_v_KF_PonderationBillMain_Audit_Temp_OffLine", ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 读取出入库稽核临时表列表
        /// </summary>
        /// <returns></returns>
        public DataSet GetKF_PonderationBillMain_Audit_TempList(string sBillType, string sWhere)
        {
            try
            {
                // sWhere travels as the named parameter @sWhere through the anonymous object
                // rather than being concatenated, while the bill type is still inlined as a quoted
                // literal.
                DataSet OleDs = oCn.RunProcReturn("exec  h_p_KF_GetPonderationBillMain_Audit_TempList '" + SqlStr(sBillType) + "',@sWhere", "h_p_KF_GetPonderationBillMain_Audit_TempList", ref ClsPub.sExeReturnInfo, new { sWhere });
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public DataSet GetKF_PonderationBillMain_Audit_TempList_ChangeBox(string sBillType, string sWhere)
        {
            try
            {
                // Same calling pattern as GetKF_PonderationBillMain_Audit_TempList, against the
                // ChangeBox procedure.
                DataSet OleDs = oCn.RunProcReturn("exec  h_p_KF_GetPonderationBillMain_Audit_TempList_ChangeBox '" + SqlStr(sBillType) + "',@sWhere", "h_p_KF_GetPonderationBillMain_Audit_TempList_ChangeBox", ref ClsPub.sExeReturnInfo, new { sWhere });
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public DataSet GetMaterByBarCode_View(string sWhere)
        {
            try
            {
                // Calls the BarCodeMater Main procedure; the whole filter is passed as the single
                // @sWhere parameter.
                DataSet OleDs = oCn.RunProcReturn(" exec h_p_KF_ICInventory_BarCodeMater_Main @sWhere", "h_p_KF_ICInventory_BarCodeMater_Main", ref ClsPub.sExeReturnInfo, new { sWhere });
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public DataSet GetICInventoryByBarCode_View(string sWhere)
        {
            try
            {
                // Calls the BarCodeMater Sub procedure with @sWhere as its only parameter.
                DataSet OleDs = oCn.RunProcReturn(" exec h_p_KF_ICInventory_BarCodeMater_Sub @sWhere", "h_p_KF_ICInventory_BarCodeMater_Sub", ref ClsPub.sExeReturnInfo, new { sWhere });
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public DataSet GetMaterByBarCodeSP_View(string sWhere)
        {
            try
            {
                // Calls the BarCodeSP Sub procedure, the reverse of the non-SP pair, where the
                // Mater method calls Main.
                DataSet OleDs = oCn.RunProcReturn(" exec h_p_KF_ICInventory_BarCodeSP_Sub @sWhere", "h_p_KF_ICInventory_BarCodeSP_Sub", ref ClsPub.sExeReturnInfo, new { sWhere });
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public DataSet GetICInventoryByBarCodeSP_View(string sWhere)
        {
            try
            {
                // Calls the BarCodeSP Main procedure with @sWhere as its only parameter.
                DataSet OleDs = oCn.RunProcReturn(" exec h_p_KF_ICInventory_BarCodeSP_Main @sWhere", "h_p_KF_ICInventory_BarCodeSP_Main", ref ClsPub.sExeReturnInfo, new { sWhere });
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public DataSet Get_ICInventoryByBarCodeList(string sBarCode,long sHWHID, long sHSPID,string sWhere)
        {
            try
            {
                // The barcode is quoted after SqlStr, and the warehouse and place IDs are passed
                // as bare numbers in that order.
                DataSet OleDs = oCn.RunProcReturn("exec h_p_KF_ICInventoryByBarCodeList '"+SqlStr(sBarCode)+"',"+sHWHID.ToString()+","+sHSPID.ToString(), "h_p_KF_ICInventoryByBarCodeList", ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public DataSet Get_ICInventoryByMaterID(long sHMaterID, string sWhere)
        {
            try
            {
                // The material ID is the procedure's only argument.
                DataSet OleDs = oCn.RunProcReturn("exec h_p_KF_ICInventoryByMaterID " + sHMaterID.ToString(), "h_p_KF_ICInventoryByMaterID", ref ClsPub.sExeReturnInfo);
                if (OleDs.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return OleDs;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        ///入库数量与库存数量检测
        public bool CheckICInventory_FIFO_Tmp(long InterID,string sBillType,ref string sReturn)
        {
             // This method uses its own connection and closes and disposes it on every exit path,
             // including the exception path, so it does not touch the shared oCn.
             ClsCN oCns = new ClsCN();
            try
            {
                // A null sBillType throws at ToString inside the try, so the catch still sets
                // sReturn to the exception message and closes the connection before rethrowing.
                DataSet OleDs = oCns.RunProcReturn("exec h_p_Kf_ICInventory_FIFO_Tmp_Check "+InterID.ToString()+",'"+SqlStr(sBillType.ToString())+"'", "h_p_Kf_ICInventory_FIFO_Tmp_Check", ref ClsPub.sExeReturnInfo);
                if (OleDs == null || OleDs.Tables[0].Rows.Count == 0)
                {
                    oCns.CnClose();
                    oCns.CnDispose();
                    sReturn = "null未知错误";
                    return false;
                }
                // Column 0 is a status and column 1 a message: a row (1, text) returns false with
                // that text, while any other status, e.g. 0, falls through to success.
                if (ClsPub.isDoule(OleDs.Tables[0].Rows[0][0]) == 1)
                {
                    oCns.CnClose();
                    oCns.CnDispose();
                    sReturn = ClsPub.isStrNull(OleDs.Tables[0].Rows[0][1]);
                    return false;
                }
                oCns.CnClose();
                oCns.CnDispose();
                sReturn = "正常！";
                return true;
            }
            catch (System.Exception ex)
            {
                sReturn = ex.Message;
                oCns.CnClose();
                oCns.CnDispose();
                throw ex;
            }
        }

        public bool CheckQtyByVDAPack(long InterID, string sBillType, string sVDAPack, ref string sReturn)
        {
            try
            {
                // Sums HQty for one pack in one bill, grouped by HVDAQty; if the pack's rows carry
                // different HVDAQty values, several rows return and only the first group is
                // compared.
                DataSet OleDsOne = oCn.RunProcReturn("select sum(HQty) HQty,HVDAQty from  KF_PonderationBillMain_Audit_Temp  where HInterID=" + InterID.ToString() + " and HBillType='" + SqlStr(sBillType) + "' and HVDAPack='" + SqlStr(sVDAPack) + "' group by HVDAQty", "KF_PonderationBillMain_Audit_Temp", ref ClsPub.sExeReturnInfo);
                if (OleDsOne.Tables[0].Rows.Count == 0)
                {
                    // No rows for this pack returns false with sReturn left unchanged.
                    return false;
                }
                double mQty = 0,mVDAQty=0;
                mQty = ClsPub.isDoule(OleDsOne.Tables[0].Rows[0]["HQty"]);
                mVDAQty = ClsPub.isDoule(OleDsOne.Tables[0].Rows[0]["HVDAQty"]);
                // Exact comparison of the two doubles: a sum of 48 against an HVDAQty of 48
                // passes, and any difference, even a fractional one, fails.
                if (mQty != mVDAQty)
                {
                    sReturn = "本托数量与 VDA数量不一致！";
                    return false;
                }
                sReturn = "正常";
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
     }

}

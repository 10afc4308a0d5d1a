/*
 * Gives query and check methods over the barcode temp table KF_PonderationBillMain_Temp and the
 * views and stored procedures built around it, for one bill at a time, keyed by interior ID and
 * bill type. Each method builds one or two SQL commands, runs them through a ClsCN connection and
 * either returns the DataSet, with null standing for "no rows", or reads the first row into a bool
 * verdict plus ref outputs. Free-text values are passed through SafeSql before being put inside
 * quoted literals. Some methods send the caller's sWhere as a bound @sWhere value, while others
 * append it to the statement text. GetInfoByID and GetInfoByNumber both end in GetInfo, which
 * refills the shared omodel from the first row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SQLHelper;
using Pub_Class;
using Model;
namespace DAL
{
    /// <summary>
    /// Read side of the temp barcode table, built on the shared base view class. MvarItemKey and
    /// SQLName are set by the constructor and used by the base and by the lookup methods.
    /// </summary>
    public class ClsKF_PonderationBillMain_Temp_View : DBUtility.ClsGy_Base_View
    {
        /// <summary>
        /// Holds the row most recently loaded by GetInfo; each successful load replaces it with a
        /// new instance rather than updating the old one.
        /// </summary>
        public ClsKF_PonderationBillMain_Temp omodel = new ClsKF_PonderationBillMain_Temp();

        /// <summary>
        /// Connection shared by most methods here; GetBillEntry_TmpList, both list methods in the
        /// K3 and stock-in regions, and CheckICInventory_FIFO_Tmp create their own local ClsCN
        /// instead.
        /// </summary>
        private ClsCN oCn = new ClsCN();

        /// <summary>
        /// MvarItemKey doubles as the table name in GetInfoByID and GetInfoByNumber, so changing it
        /// redirects those lookups.
        /// </summary>
        public ClsKF_PonderationBillMain_Temp_View()
        {
            this.MvarReportTitle = "出入库条码临时表";
            MvarItemKey = "KF_PonderationBillMain_Temp";
            SQLName = "Select HItemID from KF_PonderationBillMain_Temp Order by HItemID ";

        }

        /// <summary>
        /// Only tells the runtime to skip finalization for this object.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }

        //转义字符串中的单引号
        private static string SafeSql(string sValue)
        {
            // Doubles each single quote so the value stays inside the surrounding '...' literal,
            // e.g. O'Neil becomes O''Neil; a null input returns null, which C# concatenation turns
            // into an empty string, giving ''.
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        //单据查询
        public DataSet GetBillEntry_TmpList(long HInterID, string HBillNo, string HBillType, ref string sMouldManagerCtl, ref string sFIFOCtl, ref string sErrMsg)
        {
            // Reads system parameters first, because the mould flag, the FIFO flag and the
            // simple-mode flag all become arguments of h_p_WMS_BillEntryTmpList.
            ClsCN oCn = new ClsCN();
            string HSimpleMode = "N";

            Pub_Class.ClsXt_SystemParameter psp = new Pub_Class.ClsXt_SystemParameter();

            // On failure the message gets the bill number and ID prepended, and null is returned
            // without running the procedure.
            if (!psp.ShowBill(ref sErrMsg))
            {
                sErrMsg = "单据号：" + HBillNo + "，单据ID：" + HInterID.ToString() + "；返回物料明细列表时获取系统参数失败！ " + sErrMsg;
                return null;
            }

            //系统参数：模具管理是否启用
            if (psp.omodel.WMS_MouldManagerCtl == "Y")
            {
                // The ref flags are only ever raised to "Y" here and never lowered, so whatever
                // value the caller passes in stays when a parameter is off.
                sMouldManagerCtl = "Y";
            }
            //单据=====：========系统参数：出库时FIFO控制
            if (HBillType == "1204")
            {
                // For bill type 1204 both FIFO control and simple mode are looked up; 1205 and
                // 1211 set only FIFO, and any other type leaves all three flags as they came in.
                if (psp.omodel.Kf_MateOutBill_FIFOCtl == "Y")
                {
                    sFIFOCtl = "Y";
                }
                // Simple mode is local and starts at "N", so it can be "Y" only for bill type
                // 1204.
                if (psp.omodel.Kf_MateOutBill_SimpleMode == "Y")
                {
                    HSimpleMode = "Y";
                }
            }
            //单据=====：========系统参数：出库时FIFO控制
            else if (HBillType == "1205")
            {
                if (psp.omodel.Kf_SellOutBill_FIFOCtl == "Y")
                {
                    sFIFOCtl = "Y";
                }
            }

            else if (HBillType == "1211")
            {
                if (psp.omodel.Kf_EntrustOutBill_FIFOCtl == "Y")
                {
                    sFIFOCtl = "Y";
                }
            }

            // The two ref flags are placed into the quoted arguments as they are, without SafeSql;
            // HBillType is escaped.
            string sSql = "exec h_p_WMS_BillEntryTmpList " + HInterID.ToString() + ",'" + SafeSql(HBillType) + "','" + sMouldManagerCtl + "','" + sFIFOCtl + "','" + HSimpleMode + "'";

            // The DataSet goes back to the caller whether or not it has rows; no empty check is
            // made here.
            return oCn.RunProcReturn(sSql, "h_p_WMS_BillEntryTmpList");
        }

        #region [获取K3单据]

        /// <summary>
        /// Lists temp rows for a bill type, maker and owner through
        /// h_p_KF_GetPonderationBillMain_TempList_New; the owner ID is appended as a bare number.
        /// </summary>
        public DataSet GetKf_PonderationBillMain_TempList_New(string sHBillType, string sHMaker, Int64 sHOWNERID)
        {
            ClsCN oCn = new ClsCN();

            string sSql = "exec h_p_KF_GetPonderationBillMain_TempList_New '" + SafeSql(sHBillType) + "','" + SafeSql(sHMaker) + "'," + sHOWNERID;
            DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_GetPonderationBillMain_TempList_New");

            // A null DataSet or an empty first table both come back as null, so callers only have
            // to test for null.
            if (Ds == null || Ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            return Ds;
        }
        #endregion
        #region[入库类型]
        /// <summary>
        /// Same pattern as the K3 list but through h_p_Kf_ICStockBillList; null again stands for no
        /// rows.
        /// </summary>
        public DataSet GetKf_ICStockBillList(string sHBillType, string sHMaker, Int64 sHOWNERID)
        {
            ClsCN oCn = new ClsCN();

            string sSql = "exec h_p_Kf_ICStockBillList '" + SafeSql(sHBillType) + "','" + SafeSql(sHMaker) + "'," + sHOWNERID;
            DataSet Ds = oCn.RunProcReturn(sSql, "h_p_Kf_ICStockBillList");

            if (Ds == null || Ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            return Ds;
        }


        #endregion
        #region [产品信息]
        /// <summary>
        /// Returns every column of the temp view for one bill and type; sWhere follows a space and
        /// must start with its own connector such as "and".
        /// </summary>
        public DataSet GetInfoByID_View(Int64 HInterID, string sBillType, string sWhere)
        {
            try
            {
                // HInterID is a number and goes in bare, while the bill type is quoted and
                // escaped.
                string sSql = "Select * from h_v_KF_PonderationBillMain_Temp Where HInterID=" + HInterID + " and HBillType='" + SafeSql(sBillType) + "' " + sWhere;

                DataSet Ds = oCn.RunProcReturn(sSql, "h_v_KF_PonderationBillMain_Temp", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        /// <summary>
        /// Gives at most the 20 newest non-zero-quantity detail rows, newest HMakeDate first;
        /// sWhere comes before ORDER BY and so can only add conditions.
        /// </summary>
        public DataSet GetInfoByIDDetails_View(Int64 HInterID, string sBillType, string sWhere)
        {
            try
            {
                string sSql = "Select top 20 * from h_v_KF_PonderationBillMainDetails_Temp Where HQty<>0 And HInterID=" + HInterID + " and HBillType='" + SafeSql(sBillType) + "' " + sWhere+" order by HMakeDate desc ";

                // The result table is named h_v_KF_PonderationBillMain_Temp, the same name
                // GetInfoByID_View uses.
                DataSet Ds = oCn.RunProcReturn(sSql, "h_v_KF_PonderationBillMain_Temp", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        //最新的库存判断是否足数
        public bool CheckQtyByBarCode(Int64 InterID, string sBillType, string sBarCode, ref Int64 HWHID, ref Int64 HSPID, double sQty, ref double sRelQty)
        {
            // Two stock sources are checked in order: the first procedure supplies HKFQty plus the
            // warehouse and location IDs, and those IDs are then passed to the second procedure.
            try
            {
                // HWHID and HSPID go in as the caller's values; a row from this call overwrites
                // both before the second call uses them.
                string sSql = "exec h_p_KF_ICInventory_WMS_GetWHAndSP " + InterID + ",'" + SafeSql(sBillType) + "','" + SafeSql(sBarCode) + "'," + HWHID + "," + HSPID;
                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_ICInventory_WMS_GetWHAndSP", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    sRelQty = 0;
                    return false;
                }

                double Hstock = 0;
                double HICInventory = 0;
                // First source stock; ClsPub.isDoule converts the cell before comparing.
                Hstock = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HKFQty"]);
                HWHID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HWhID"]);
                HSPID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSPID"]);
                // Built only after HWHID and HSPID are refreshed, so the second source is asked
                // about the location the first source reported.
                sSql = "exec h_p_IF_ICInventory_WMS_GetWHAndSP " + InterID + ",'" + SafeSql(sBillType) + "','" + SafeSql(sBarCode) + "'," + HWHID + "," + HSPID;
                Ds = oCn.RunProcReturn(sSql, "h_p_IF_ICInventory_WMS_GetWHAndSP", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    sRelQty = 0;
                    return false;
                }

                HICInventory = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HKFQty"]);

                // Exceeds both: sRelQty takes the second source. With sQty 10, first 5 and second
                // 7, the result is 7 and false.
                if (sQty > Hstock && sQty > HICInventory)
                {
                    sRelQty = HICInventory;
                    return false;
                }
                else if (sQty > Hstock && sQty <= HICInventory)
                {
                    // Exceeds only the first source. With sQty 10, first 8 and second 12, sRelQty
                    // becomes 8 and the method returns false.
                    sRelQty = Hstock;
                    return false;
                }
                else if (sQty <= Hstock && sQty > HICInventory)
                {
                    sRelQty = HICInventory;
                    return false;
                }
                else
                {
                    sRelQty = sQty;
                    return true;
                }
            }
            catch (System.Exception E)
            {
                // sRelQty is zeroed before the rethrow, so the caller sees 0 if it catches the
                // exception.
                sRelQty = 0;
                throw E;
            }
        }
        //按批次按条码查询可超出库数量
        public DataSet GetBarCodeByID_View(Int64 HInterID, string sBillType, Int64 HMaterID, Int64 HAuxPropID, string HMTONo, Int64 HWhID, Int64 HSPID, Int64 HSCWhID, Int64 HSCSPID, string HBatchNo, Int64 HSourceInterID, Int64 HSourceEntryID, string sWhere)
        {
            // Sums quantity per barcode and per in/out warehouse and location for one material
            // line of a bill, limited to the given aux property, MTO number and source entry.
            try
            {
                // The batch test "(HBatchNo='x' or 'x'='')" lets an empty batch match every batch;
                // with batch "B1" only B1 rows remain. sWhere is appended right after
                // HSourceEntryID with no space, so it must begin with its own space and connector.
                string sSql = "Select HMTONo,HBatchNo,HBarCode,HWHID,HStockPlaceID,HSCWHID,HOutStockPlaceID,sum(HQty) HQty from KF_PonderationBillMain_Temp Where HQty<>0 and HInterID=" + HInterID + " and HBillType='"
                              + SafeSql(sBillType) + "' and HMaterID=" + HMaterID + " and HAuxPropID=" + HAuxPropID + " and HMTONo='" + SafeSql(HMTONo) + "' and (HBatchNo='" + SafeSql(HBatchNo) + "' or '" + SafeSql(HBatchNo) + "' ='') and HSourceInterID=" + HSourceInterID + " and HSourceEntryID=" + HSourceEntryID + sWhere + " Group by HBatchNo,HMTONo,HBarCode,HWHID,HStockPlaceID,HSCWHID,HOutStockPlaceID";

                DataSet Ds = oCn.RunProcReturn(sSql, "KF_PonderationBillMain_Temp", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        //每单最多可以出的数量
        public bool CheckQtyByBarCodeBill(Int64 InterID, string sBillType, string sBatchNo, string sBarCode, ref double sRelQty)
        {
            // sRelQty is an input as well as an output: its current value is the last argument of
            // h_p_Kf_CheckBarCodeQty.
            try
            {
                string sSql = "exec h_p_Kf_CheckBarCodeQty " + InterID + ",'" + SafeSql(sBillType) + "','" + SafeSql(sBatchNo) + "','" + SafeSql(sBarCode) + "'," + sRelQty;
                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_Kf_CheckBarCodeQty", ref ClsPub.sExeReturnInfo);
                // No rows means the quantity passed the check; true is returned and sRelQty is
                // left as passed in.
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return true;
                }
                double HQty = 0;

                // Any row means failure: sRelQty is replaced by that row's HQtyMust and the method
                // returns false.
                HQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HQtyMust"]);

                sRelQty = HQty;

                return false;
            }
            catch (System.Exception E)
            {
                sRelQty = 0;
                throw E;
            }
        }

        //最新的库存判断是否足数
        public bool CheckQtyByBarCode(string sBarCode, Int64 HWHID, Int64 HSPID, Int64 HAuxPropID, string sBatchNo, string HMTONo, double sQty, ref double sRelQty)
        {
            // Overload that checks by barcode and explicit location and batch instead of by bill;
            // the two stock figures come from h_p_KF_ICInventory_WMS and h_p_IF_ICInventory.
            try
            {
                // Batch and MTO numbers only narrow the first procedure; the second one gets just
                // barcode, warehouse and location.
                string sSql = "exec h_p_KF_ICInventory_WMS '" + SafeSql(sBarCode) + "'," + HWHID + "," + HSPID + "," + HAuxPropID + ",'" + SafeSql(sBatchNo) + "','" + SafeSql(HMTONo) + "'";
                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_ICInventory_WMS", ref ClsPub.sExeReturnInfo);

                sSql = "exec h_p_IF_ICInventory '" + SafeSql(sBarCode) + "'," + HWHID + "," + HSPID;
                DataSet Ds2 = oCn.RunProcReturn(sSql, "h_p_IF_ICInventory", ref ClsPub.sExeReturnInfo);
                // Both procedures run before the check, and an empty result from either one gives
                // 0 and false.
                if (Ds.Tables[0].Rows.Count == 0 || Ds2.Tables[0].Rows.Count == 0)
                {
                    sRelQty = 0;
                    return false;
                }
                double HQty = 0;
                double HQty2 = 0;
                HQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HQty"]);
                HQty2 = ClsPub.isDoule(Ds2.Tables[0].Rows[0]["HQty"]);

                // Same branch order as the bill-based overload: exceeds both gives HQty2; exceeds
                // only HQty gives HQty; exceeds only HQty2 gives HQty2; otherwise sRelQty = sQty
                // and true.
                if (sQty > HQty && sQty > HQty2)
                {
                    sRelQty = HQty2;
                    return false;
                }
                else if (sQty > HQty && sQty <= HQty2)
                {
                    sRelQty = HQty;
                    return false;
                }
                else if (sQty <= HQty && sQty > HQty2)
                {
                    sRelQty = HQty2;
                    return false;
                }
                else
                {
                    sRelQty = sQty;
                    return true;
                }
            }
            catch (System.Exception E)
            {
                sRelQty = 0;
                throw E;
            }
        }
        //条码校验
        public bool CheakBarCodeAndCP(Int64 HCusID, string sCPStr, string sBarCode, ref string sReturn)
        {
            try
            {
                // Asks h_p_CheakBarCodeAndCP to check a barcode against a customer and the sCPStr
                // text.
                string sSql = "exec h_p_CheakBarCodeAndCP " + HCusID + ",'" + SafeSql(sCPStr) + "','" + SafeSql(sBarCode) + "'";
                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_CheakBarCodeAndCP", ref ClsPub.sExeReturnInfo);
                // Null or empty result gives a fixed failure text in sReturn and false.
                if (Ds == null || Ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "验证失败！";
                    return false;
                }
                // HBack equal to 0 is the only pass; any other value returns HBackRemark as the
                // message.
                double HBack = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HBack"]);
                string Msg = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBackRemark"]);
                if (HBack == 0)
                {
                    sReturn = "验证通过！";
                    return true;
                }
                else
                {
                    sReturn = Msg;
                    return false;
                }
            }
            catch (System.Exception E)
            {
                // sReturn gets the exception text before the rethrow, so a caller that catches it
                // still has the message.
                sReturn = E.Message;
                throw E;
            }
        }

        //验证库位和仓库库存
        public bool CheckQtyByBarCode_WHAndSP(Int64 HInterID, string sBarCode)
        {
            try
            {
                // True exactly when h_p_KF_ICInventory_WMS_GetWHAndSPAndBC returns at least one
                // row for this bill and barcode.
                string sSql = "exec h_p_KF_ICInventory_WMS_GetWHAndSPAndBC " + HInterID + ",'" + SafeSql(sBarCode) + "'";
                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_ICInventory_WMS_GetWHAndSPAndBC", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return true;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// Looks up one row by HItemID in the table named by MvarItemKey and loads it into omodel
        /// through GetInfo.
        /// </summary>
        public override bool GetInfoByID(Int64 sItemID)
        {
            try
            {
                // The numeric ID is written inside quotes, so the comparison goes against a string
                // literal.
                string sSql = "Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'";
                DataSet Ds = oCn.RunProcReturn(sSql, MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return (GetInfo(Ds));
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        /// <summary>
        /// Reads the warehouse and location view for one bill and type, with the same sWhere rule
        /// as GetInfoByID_View.
        /// </summary>
        public DataSet GetInfoByID_View_Check(Int64 HInterID, string sBillType, string sWhere)
        {
            try
            {
                string sSql = "Select * from h_v_KF_PonderationBillMain_Temp_Wh_SP Where HInterID=" + HInterID + " and HBillType='" + SafeSql(sBillType) + "' " + sWhere;

                DataSet Ds = oCn.RunProcReturn(sSql, "h_v_KF_PonderationBillMain_Temp_Wh_SP", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// Runs h_p_KF_PonderationBillMain_Temp_CheckStock with only interior ID and bill type.
        /// </summary>
        public DataSet GetInfoByID_View_CheckStcok(Int64 HInterID, string sBillType, string sWhere)
        {
            try
            {
                string sSql = "exec h_p_KF_PonderationBillMain_Temp_CheckStock " + HInterID + ",'" + SafeSql(sBillType) + "'";
                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_PonderationBillMain_Temp_CheckStock", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        #endregion

        //FIFO
        public DataSet GetInfoByID_View_FIFO(Int64 HInterID, string sBillType, string sWhere)
        {
            try
            {
                // Reads FIFO rows for one bill and type from h_v_Kf_ICInventory_FIFO_Tmp; sWhere
                // follows a space.
                string sSql = "select * from  h_v_Kf_ICInventory_FIFO_Tmp Where HInterID=" + HInterID + " and HBillType='" + SafeSql(sBillType) + "' " + sWhere;

                DataSet Ds = oCn.RunProcReturn(sSql, "h_v_Kf_ICInventory_FIFO_Tmp", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        //FIFO
        public DataSet GetInfoByID_View_FIFO(Int64 HInterID, string sBillType, Int64 HMaterID, string sWhere)
        {
            try
            {
                // Material-level FIFO overload on the _New view; sWhere is appended right after
                // HMaterID with no space.
                string sSql = "select * from  h_v_Kf_ICInventory_FIFO_Tmp_New Where HInterID=" + HInterID + " and HBillType='" + SafeSql(sBillType) + "'  and HMaterID=" + HMaterID + sWhere;

                DataSet Ds = oCn.RunProcReturn(sSql, "h_v_Kf_ICInventory_FIFO_Tmp_New", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        //按批号按条码
        public DataSet GetBarCodeByID_View(Int64 HInterID, string sBillType, Int64 HMaterID, string sWhere)
        {
            try
            {
                // Returns raw non-zero temp rows of one material, without grouping; sWhere needs
                // its own leading space.
                string sSql = "Select * from KF_PonderationBillMain_Temp Where HQty<>0 and HInterID=" + HInterID + " and HBillType='" + SafeSql(sBillType) + "' and HMaterID=" + HMaterID + sWhere;

                DataSet Ds = oCn.RunProcReturn(sSql, "KF_PonderationBillMain_Temp", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// Finds a temp row by barcode in the MvarItemKey table; if several rows share the barcode,
        /// GetInfo keeps only the first.
        /// </summary>
        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                // Barcode text is escaped because it sits inside a quoted literal.
                string sSql = "Select * from " + MvarItemKey + " Where HBarCode='" + SafeSql(sNumber) + "'";
                DataSet Ds = oCn.RunProcReturn(sSql, MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return (GetInfo(Ds));
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        /// <summary>
        /// Only row 0 of table 0 is read; callers check for rows before calling, since an empty
        /// table would throw on Rows[0].
        /// </summary>
        public override bool GetInfo(DataSet Ds)
        {
            try
            {
                // A new model is built on every load, so no fields carry over from an earlier row.
                omodel = new ClsKF_PonderationBillMain_Temp();
                // Each named column has to exist in the result; a missing column makes the DataRow
                // indexer throw, and that exception is rethrown.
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
                omodel.HSourceBillType = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSourceBillType"]);
                omodel.HSourceInterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceInterID"]);
                omodel.HSourceEntryID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceEntryID"]);
                return true;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        //一次性出库
        public DataSet GetCusAndBarCodeByID_View(Int64 HInterID, string sWhere)
        {
            try
            {
                // Reads the customer and barcode list for one bill from
                // h_v_K3_GetCusAndBarCodeList; sWhere follows with no space and no bill-type
                // filter.
                string sSql = "Select * from h_v_K3_GetCusAndBarCodeList Where HInterID=" + HInterID + sWhere;

                DataSet Ds = oCn.RunProcReturn(sSql, "h_v_K3_GetCusAndBarCodeList", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        //子项目
        public DataSet GetInfoByID_View_Sub(Int64 HInterID, string sBillType, string sWhere)
        {
            try
            {
                // Runs h_p_KF_PonderationBillMain_Temp_Sub with interior ID and bill type only.
                string sSql = "exec h_p_KF_PonderationBillMain_Temp_Sub " + HInterID + " ,'" + SafeSql(sBillType) + "' ";

                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_PonderationBillMain_Temp_Sub", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        //FIFO子项目
        public DataSet GetInfoByID_View_Sub_FIFO(Int64 HInterID, string sBillType, string sWhere)
        {
            try
            {
                // FIFO variant of the sub-item query, keyed by interior ID.
                string sSql = "exec h_p_KF_PonderationBillMain_Temp_FIFO " + HInterID + " ,'" + SafeSql(sBillType) + "' ";
                
                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_PonderationBillMain_Temp_FIFO", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        //FIFO子项目
        public DataSet GetInfoByID_View_Sub_FIFO_Bill(string sBillNo, string sBillType, string sWhere)
        {
            try
            {
                // Same FIFO sub-item check keyed by bill number instead of interior ID; the number
                // is escaped as a quoted literal.
                string sSql = "exec h_p_KF_PonderationBillMain_Temp_FIFO_Bill '"  + SafeSql(sBillNo) + "' ,'" + SafeSql(sBillType) + "' ";
                
                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_PonderationBillMain_Temp_FIFO_Bill", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        /// <summary>
        /// Reads summed rows for one bill and type from h_v_KF_PonderationBillMain_Temp_Sum.
        /// </summary>
        public DataSet GetInfoByID_View_Sum(Int64 HInterID, string sBillType, string sWhere)
        {
            try
            {
                string sSql = "Select * from h_v_KF_PonderationBillMain_Temp_Sum Where HInterID=" + HInterID + " and HBillType='" + SafeSql(sBillType) + "' " + sWhere;

                DataSet Ds = oCn.RunProcReturn(sSql, "h_v_KF_PonderationBillMain_Temp_Sum", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        /// <summary>
        /// Overload without an interior ID: it filters the offline view by bill type only, plus
        /// sWhere.
        /// </summary>
        public DataSet GetInfoByID_View(string sBillType, string sWhere)
        {
            try
            {
                string sSql = "Select * from h_v_KF_PonderationBillMain_Temp_OffLine Where  HBillType='" + SafeSql(sBillType) + "' " + sWhere;

                DataSet Ds = oCn.RunProcReturn(sSql, "h_v_KF_PonderationBillMain_Temp_OffLine", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        public DataSet GetKf_PonderationBillMain_TempList(string sBillType, string sWhere)
        {
            //不能用notin 当条码很多的时候会导致RunTimeOut
            try
            {
                // sWhere is not concatenated; it goes through the anonymous object whose member
                // name matches the @sWhere placeholder.
                string sSql = "exec  h_p_KF_GetPonderationBillMain_TempList '" + SafeSql(sBillType) + "',@sWhere";
                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_GetPonderationBillMain_TempList", ref ClsPub.sExeReturnInfo, new { sWhere });

                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// Same call shape as GetKf_PonderationBillMain_TempList but for the box-change procedure.
        /// </summary>
        public DataSet GetKf_PonderationBillMain_TempList_ChangeBox(string sBillType, string sWhere)
        {
            //不能用notin 当条码很多的时候会导致RunTimeOut
            try
            {
                string sSql = "exec  h_p_KF_GetPonderationBillMain_TempList_ChangeBox '" + SafeSql(sBillType) + "',@sWhere";
                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_GetPonderationBillMain_TempList_ChangeBox", ref ClsPub.sExeReturnInfo, new { sWhere });

                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        //产品信息2
        public DataSet GetMaterByBarCode_View(string sWhere)
        {
            try
            {
                // The whole filter reaches h_p_KF_ICInventory_BarCodeMater_Main as the single
                // @sWhere value.
                string sSql = " exec h_p_KF_ICInventory_BarCodeMater_Main @sWhere";

                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_ICInventory_BarCodeMater_Main", ref ClsPub.sExeReturnInfo, new { sWhere });
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        //存货情况
        public DataSet GetICInventoryByBarCode_View(string sWhere)
        {
            // Inventory companion to GetMaterByBarCode_View; it uses the _Sub procedure with the
            // same @sWhere value.
            try
            {
                string sSql = " exec h_p_KF_ICInventory_BarCodeMater_Sub @sWhere";

                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_ICInventory_BarCodeMater_Sub", ref ClsPub.sExeReturnInfo, new { sWhere });
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        //产品信息2
        //库位条码
        public DataSet GetMaterByBarCodeSP_View(string sWhere)
        {
            // Runs the location-barcode _Sub procedure; unlike the material pair, the _Sub one is
            // called from the material-named method here.
            try
            {
                string sSql = " exec h_p_KF_ICInventory_BarCodeSP_Sub @sWhere";

                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_ICInventory_BarCodeSP_Sub", ref ClsPub.sExeReturnInfo, new { sWhere });
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        //存货情况
        public DataSet GetICInventoryByBarCodeSP_View(string sWhere)
        {
            // Calls the location-barcode _Main procedure with sWhere as the only bound value.
            try
            {
                string sSql = " exec h_p_KF_ICInventory_BarCodeSP_Main @sWhere";

                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_ICInventory_BarCodeSP_Main", ref ClsPub.sExeReturnInfo, new { sWhere });
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }

        #region [查询库存]

        /// <summary>
        /// Lists stock for a barcode at a given warehouse and location through
        /// h_p_KF_ICInventoryByBarCodeList.
        /// </summary>
        public DataSet Get_ICInventoryByBarCodeList(string sBarCode,Int64 sHWHID,Int64 sHSPID, string sWhere)
        {
            try
            {
                string sSql = "exec h_p_KF_ICInventoryByBarCodeList '" + SafeSql(sBarCode) + "'," + sHWHID + "," + sHSPID;

                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_ICInventoryByBarCodeList", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// Lists stock for a material in a warehouse; both IDs are passed as bare numbers.
        /// </summary>
        public DataSet Get_ICInventoryByMaterID(long sHMaterID, long sHWhID, string sWhere)
        {
            try
            {
                string sSql = "exec h_p_KF_ICInventoryByMaterID "  + sHMaterID.ToString ()+ ","  + sHWhID.ToString ();

                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_KF_ICInventoryByMaterID", ref ClsPub.sExeReturnInfo);
                // Also checks for a null DataSet, so a null result becomes null instead of an
                // exception.
                if (Ds == null || Ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                return Ds;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }
        #endregion

        #region [FIFO问题判断]
        /// <summary>
        /// Runs the FIFO check on its own connection and closes and disposes it on every exit path,
        /// including the exception path.
        /// </summary>
        public bool CheckICInventory_FIFO_Tmp(Int64 InterID,string sBillType, ref string sReturn)
        {
            ClsCN oCn = new ClsCN();

            try
            {
                string sSql = "exec h_p_Kf_ICInventory_FIFO_Tmp_Check " + InterID+",@sBillType";

                DataSet Ds = oCn.RunProcReturn(sSql, "h_p_Kf_ICInventory_FIFO_Tmp_Check", ref ClsPub.sExeReturnInfo, new { sBillType });
                // A null or empty result is a failure with a fixed message.
                if (Ds == null || Ds.Tables[0].Rows.Count == 0)
                {
                    oCn.CnClose();
                    oCn.CnDispose();

                    sReturn = "null未知错误";
                    return false;
                }
                // Only a first-column value of exactly 1 means a FIFO problem, with the text taken
                // from the second column; any other value passes.
                if (ClsPub.isDoule(Ds.Tables[0].Rows[0][0]) == 1)
                {
                    oCn.CnClose();
                    oCn.CnDispose();

                    sReturn = ClsPub.isStrNull(Ds.Tables[0].Rows[0][1]);
                    return false;
                }

                // Pass path: the connection is released before the success text is set.
                oCn.CnClose();
                oCn.CnDispose();

                sReturn = "正常！";
                return true;
            }
            catch (System.Exception E)
            {
                sReturn = E.Message;
                oCn.CnClose();
                oCn.CnDispose();
                throw E;
            }
        }

        #endregion

        #region [VDA托数量及箱号数量比较]
        public bool CheckQtyByVDAPack(Int64 InterID, string sBillType, string sVDAPack, ref string sReturn)
        {

            try
            {
                // Groups by HVDAQty, so each distinct declared pallet quantity gives one row with
                // the sum of scanned HQty for that VDA pack.
                string sSql = "select sum(HQty) HQty,HVDAQty from  KF_PonderationBillMain_Temp  where HInterID=" + InterID + " and HBillType='" + SafeSql(sBillType) + "' and HVDAPack='" + SafeSql(sVDAPack) + "' group by HVDAQty";

                DataSet Ds = oCn.RunProcReturn(sSql, "KF_PonderationBillMain_Temp", ref ClsPub.sExeReturnInfo);
                // No rows returns false and leaves sReturn as the caller passed it.
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                double Hqty = 0;
                double HVDAQty = 0;

                // Only the first group is compared. With rows of 10, 10 and 20 under HVDAQty 40,
                // the sum is 40 and the check passes.
                Hqty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HQty"]);
                HVDAQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HVDAQty"]);

                // The double values are compared with exact inequality, so 39.999 against 40
                // counts as a mismatch.
                if (Hqty != HVDAQty)
                {
                    sReturn = "本托数量与 VDA数量不一致！";
                    return false;
                }
                sReturn = "正常";
                return true;
            }
            catch (System.Exception E)
            {
                throw E;
            }
        }

        #endregion
    }
}

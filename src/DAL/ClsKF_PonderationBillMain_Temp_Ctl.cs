/*
 * Records barcode scans for a bill into the table named by MvarItemKey, checks scanned quantities
 * against planned ones, and later clears or flags those rows again. Rows in that table play two
 * roles in this code: rows with HQty = 0 carry a planned HQtyMust and a source link, while scan
 * rows carry a nonzero HQty and, in most insert paths, an HQtyMust forced to 0. Callers fill the
 * shared oModel first. The AddNew variants then look up plan rows, adjust oModel's quantity,
 * source and location fields, and insert it inside one transaction on a fresh ClsCN that they
 * commit or roll back themselves. Other methods hand whole steps to stored procedures and turn the
 * first cell of the result into a bool and a message, and the delete and update helpers run single
 * statements on the inherited oCn.
 */
using System;
using System.Data;
using SQLHelper;
using Pub_Class;
using DBUtility;
namespace DAL
{
    /// <summary>
    /// Takes MvarItemKey, MvarReportTitle and the oCn connection from ClsGy_Base_Ctl. The delete
    /// and update helpers near the end run on oCn without an explicit transaction. Every method
    /// that calls BeginTran creates its own ClsCN instead, so a delete on oCn and an insert on a
    /// local ClsCN are separate units of work.
    /// </summary>
    public class ClsKF_PonderationBillMain_Temp_Ctl : ClsGy_Base_Ctl
    {
        public string HOldNumber;
        /// <summary>
        /// Shared row buffer for every insert path. The caller sets its fields before calling
        /// AddNew, AddNew_sQty, AddNew_Source, AddNew_FIFO and the rest. Those methods also write
        /// back into it (HQty, HQtyMust, source IDs and bill type or number, warehouse and place
        /// IDs, batch). After a call it holds what was inserted, and a reused controller carries
        /// those values into the next call unless the caller resets them.
        /// </summary>
        public Model.ClsKF_PonderationBillMain_Temp oModel = new Model.ClsKF_PonderationBillMain_Temp();
        #region 构造函数

        public ClsKF_PonderationBillMain_Temp_Ctl()
        {
            // MvarItemKey is spliced as the table name into most queries below, so changing it
            // redirects them. Several queries still name KF_PonderationBillMain_Temp literally and
            // would not follow.
            this.MvarItemKey = "KF_PonderationBillMain_Temp";//保存操作对应表名，如Material,Operator
            this.MvarReportTitle = "出入库条码临时表";//保存操作对应表名，如Material,Operator
            // Replaces the instance the field initializer already created, so a newly built
            // controller always starts with an empty model.
            this.oModel = new Model.ClsKF_PonderationBillMain_Temp();
        }
        #endregion 构造函数

        #region 函数
        /// <summary>
        /// Undoes a bill through the h_p_WMS_ICStockBillAndWMS_Delete procedure inside one
        /// transaction. The procedure's first row decides the outcome: a first cell of 0 commits
        /// and returns true, and any other value rolls back and returns false. In both cases its
        /// HRemark column comes back in sErrMsg, so callers get a message even on success.
        /// </summary>
        public bool DeleteICStockBillAndWMS(long sHInterID, string sHBillNo, string sHBillType, ref string sErrMsg)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();

                // The numeric sHInterID is concatenated into the text, while bill number and bill
                // type go through @ placeholders filled by member name from the anonymous object.
                DataSet dSetTemp = objCn.RunProcReturn("exec h_p_WMS_ICStockBillAndWMS_Delete " + sHInterID.ToString() + ",@sHBillNo,@sHBillType", "h_p_WMS_ICStockBillAndWMS_Delete", new { sHBillNo, sHBillType });

                // A null DataSet or an empty first table is treated as a connection failure: the
                // transaction is rolled back and a fixed message replaces anything the procedure
                // might have said.
                if (dSetTemp == null || dSetTemp.Tables[0].Rows.Count == 0)
                {
                    sErrMsg = "撤销单据失败，数据库连接失败！";
                    objCn.RollBack();
                    objCn.CnClose();
                    objCn.CnDispose();
                    return false;
                }

                // The first column of the first row is the status. For example, a returned row (0,
                // 'done') commits and returns true with 'done' in sErrMsg, while (3, 'locked')
                // rolls back and returns false with 'locked'.
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 0)
                {
                    sErrMsg = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HRemark"]);
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    return true;
                }
                else
                {
                    sErrMsg = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HRemark"]);
                    objCn.RollBack();
                    objCn.CnClose();
                    objCn.CnDispose();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Unlike most methods in this class, this catch does not rethrow. The exception
                // text goes to sErrMsg, the transaction is rolled back, and false is returned, so
                // the caller sees the same shape of result for procedure errors and exceptions.
                sErrMsg = ex.Message;

                objCn.RollBack();

                objCn.CnClose();
                objCn.CnDispose();
                return false;
            }
        }
        /// <summary>
        /// 仓管员扫描条码
        /// </summary>
        /// <returns></returns>
        public bool IsBarCode(string sBarCode, string sBillType, bool sRedBlueFlag, ref double sQty, ref string sReturn)
        {
            // Asks h_p_IF_IsBarCode about a barcode and uses sQty in both directions. The incoming
            // sQty is passed to the procedure, and on return sQty holds the unscanned quantity the
            // procedure reported. No transaction is opened; the query runs on its own ClsCN.
            try
            {
                SQLHelper.ClsCN objCn = new ClsCN();
                // sQty is formatted with ToString and concatenated as the second procedure
                // argument, and the barcode is bound as @sBarCode. Any failure text from the
                // helper goes to the shared ClsPub.sExeReturnInfo.
                DataSet dSetTemp = objCn.RunProcReturn("exec h_p_IF_IsBarCode @sBarCode," + sQty.ToString(), "h_p_IF_IsBarCode", ref ClsPub.sExeReturnInfo, new { sBarCode });
                // An empty result counts as a barcode with no recorded usage: the method returns
                // true, leaves sQty as it came in, and sets a 'normal' message.
                if (dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "正常！";
                    return true;
                }
                else
                {
                    // A returned HQty of zero or less means nothing is left to scan. sQty is reset
                    // to 0 and false is returned with a message that another bill already scanned
                    // the code.
                    if (ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HQty"]) <= 0)
                    {
                        sQty = 0;
                        objCn.CnClose();
                        objCn.CnDispose();
                        sReturn = "此条码已被其他单据扫描！";
                        return false;
                    }
                    // Otherwise sQty takes the remaining quantity from the procedure. For example,
                    // an HQty of 12.5 comes back in sQty with true and a message saying the
                    // unscanned quantity was fetched.
                    sQty = ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HQty"]);
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "已获取未扫描数量！";
                    return true;
                }
            }
            catch (Exception err)
            {
                // The message is set before rethrowing, so a caller that catches the exception can
                // still show sReturn.
                sReturn = err.Message;
                throw err;
            }
        }

        /// <summary>
        /// Returns true when h_p_WMS_CheckBarCodeInTemp returns no rows for this HInterID, barcode
        /// and bill type, and false when it returns any row. The row contents are not read; only
        /// the row count matters.
        /// </summary>
        public bool IsBarCode(string sBarCode, long HInterID, long HErpClsID, string sBillType)
        {
            try
            {
                SQLHelper.ClsCN objCn = new ClsCN();
                // HInterID is concatenated; sBarCode and sBillType are bound by name from the
                // anonymous object.
                DataSet dSetTemp = objCn.RunProcReturn("exec h_p_WMS_CheckBarCodeInTemp " + HInterID.ToString() + ",@sBarCode,@sBillType", "h_p_WMS_CheckBarCodeInTemp", ref ClsPub.sExeReturnInfo, new { sBarCode, sBillType });
                if (dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.CnClose();
                    objCn.CnDispose();
                    return true;
                }
                objCn.CnClose();
                objCn.CnDispose();
                return false;
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Same row-count test as the previous overload, through h_p_WMS_CheckBarCodeInTemp2, which
        /// also receives the in and out warehouse and stock place IDs and the red/blue flag. An
        /// empty result means true.
        /// </summary>
        public bool IsBarCode(string sBarCode, long HInterID, long HErpClsID, string sBillType,long HWhID,long HSPID,long HSCWHID, long HSCSPID,bool HRedBlueflag)
        {
            try
            {
                SQLHelper.ClsCN objCn = new ClsCN();
                // The bool HRedBlueflag is concatenated through ToString, so the procedure
                // receives the text True or False, unlike the insert paths below, which write the
                // flag as 1 or 0.
                DataSet dSetTemp = objCn.RunProcReturn("exec h_p_WMS_CheckBarCodeInTemp2 " + HInterID.ToString() + ",@sBarCode,@sBillType," + HWhID.ToString() + "," + HSPID.ToString() + "," + HSCWHID.ToString() + "," + HSCSPID.ToString()+ "," + HRedBlueflag.ToString(), "h_p_WMS_CheckBarCodeInTemp2", ref ClsPub.sExeReturnInfo, new { sBarCode, sBillType });
                if (dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.CnClose();
                    objCn.CnDispose();
                    return true;
                }
                objCn.CnClose();
                objCn.CnDispose();
                return false;
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Returns true when no row in the temp table for this HInterID and bill type carries the
        /// given HBarCode_Pack, i.e. the pack code has not been recorded for the bill yet. One or
        /// more matches return false.
        /// </summary>
        public bool IsBarCode_Pack(string sBarCode_Pack, long HInterID, string sBillType)
        {
            try
            {
                SQLHelper.ClsCN objCn = new ClsCN();
                DataSet dSetTemp = objCn.RunProcReturn("Select * from KF_PonderationBillMain_Temp Where HInterID=" + HInterID.ToString() + " and HBarCode_Pack=@sBarCode_Pack and HBillType=@sBillType", "KF_PonderationBillMain_Temp", ref ClsPub.sExeReturnInfo, new { sBarCode_Pack, sBillType });
                if (dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.CnClose();
                    objCn.CnDispose();
                    return true;
                }
                objCn.CnClose();
                objCn.CnDispose();
                return false;
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        //增加单品
        /// <summary>
        /// 增加一笔数据
        /// </summary>
        /// <returns></returns>
        public bool AddNew_More_Select(ref string sReturn)
        {
            // Hands the whole insert to h_p_KF_PonderationBillMain_Temp_Add_Select with oModel's
            // HInterID, bill number, bill type, barcode, maker and source IDs. The procedure does
            // all checking; this method only commits on success and always reports a save message
            // when no exception occurs.
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                // oModel itself is the parameter object, so @HBillNo, @HBillType, @HBarCode and
                // @HMaker are read from its members of the same names.
                objCn.RunProc("exec h_p_KF_PonderationBillMain_Temp_Add_Select " + oModel.HInterID.ToString() + ",@HBillNo,@HBillType,@HBarCode,@HMaker," + oModel.HSourceInterID.ToString() + "," + oModel.HSourceEntryID.ToString(), ref ClsPub.sExeReturnInfo, oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                // Rollback happens before the rethrow, so nothing the procedure wrote survives a
                // failure. The connection is not closed on this path.
                throw ex;
            }
        }
        /// <summary>
        /// Inserts oModel as it stands, with no lookups or quantity checks, including the HMTONo,
        /// HSTOCKORGID and HOWNERID columns that several other insert paths omit.
        /// </summary>
        public bool AddNew_Source(ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                // Numeric fields are spliced as text, string fields use @ placeholders bound from
                // oModel, HMakeDate is taken from the database clock via getdate(), and
                // HRedBlueFlag is written as 1 or 0.
                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HAuxPropID,HBatchNo,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo,HMTONo,HSTOCKORGID,HOWNERID " +
                    " ,HRelationInterID,HRelationEntryID,HRelationBillNo,HRedBlueFlag)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + "," + this.oModel.HAuxPropID.ToString() + ",@HBatchNo,@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo,@HMTONo," + this.oModel.HSTOCKORGID.ToString() + "," + this.oModel.HOWNERID.ToString()
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo"
                    + "," + Convert.ToString(this.oModel.HRedBlueFlag ? 1 : 0) + ")", ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Adds one scan row for a source-linked line, deciding its HQty from the caller's sQty,
        /// the line's HQtyMust and what was already scanned. Steps, in order: read the barcode's
        /// type and source from Gy_BarCodeBill, reject mismatched sources, sum existing scans for
        /// the same source line, pick the quantity, then insert. Every rejection rolls back and
        /// returns false with a message. Only the insert path commits.
        /// </summary>
        public bool AddNew_Source(double sQty, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                DataSet dSetTemp2 = new DataSet();

                // These copies keep the caller's source link for the comparisons below, even
                // though the fields on oModel are not changed in this method.
                long HSourceInterID = this.oModel.HSourceInterID;
                long HSourceEntryID = this.oModel.HSourceEntryID;
                long HSourceInterID_Temp = 0;
                long HSourceEntryID_Temp = 0;
                double HQtyTemp = 0;
                string sErpClsID = "";

                objCn.BeginTran();

                //判断条码是否系统级唯一条码
                DataSet dSetTemp23 = objCn.RunProcReturn("select HBarCodeType,HSourceInterID,HSourceEntryID from Gy_BarCodeBill where HBarCode=@HBarCode", "Gy_BarCodeBill", this.oModel);
                // Rows[0] assumes the barcode exists in Gy_BarCodeBill. With no row the index
                // throws, and the catch rolls back and rethrows. The barcode type string decides
                // every later branch.
                sErpClsID = ClsPub.isStrNull(dSetTemp23.Tables[0].Rows[0]["HBarCodeType"]);
                HSourceInterID_Temp = ClsPub.isLong(dSetTemp23.Tables[0].Rows[0]["HSourceInterID"]);
                HSourceEntryID_Temp = ClsPub.isLong(dSetTemp23.Tables[0].Rows[0]["HSourceEntryID"]);
                // The source-match checks apply only when the barcode type is '唯一条码', the bill
                // type is 1202, 1201, 1203 or 1210, the red/blue flag is false, and the caller
                // gave a positive HSourceInterID. Any other combination skips straight to the
                // quantity logic.
                if (sErpClsID == "唯一条码")
                {
                    if (this.oModel.HBillType == "1202" || this.oModel.HBillType == "1201" || this.oModel.HBillType == "1203" || this.oModel.HBillType == "1210")
                    {
                        if (this.oModel.HRedBlueFlag == false && HSourceInterID > 0)
                        {
                            // A bill line that has a source cannot take a barcode whose own source
                            // IDs sum to 0. For example, a model source of (500, 3) and a barcode
                            // source of (0, 0) is rejected.
                            if ((HSourceInterID + HSourceEntryID != 0) && (HSourceInterID_Temp + HSourceEntryID_Temp) == 0)
                            {
                                sReturn = "有源单单据，不允许扫描无源单条码！";
                                objCn.RollBack();
                                objCn.CnClose();
                                objCn.CnDispose();
                                return false;
                            }

                            // Compares only the source header IDs, as strings. For example, model
                            // 500 against barcode 501 is rejected, while entry IDs are not
                            // compared here.
                            if ((HSourceInterID + HSourceEntryID != 0) && HSourceInterID_Temp.ToString() != HSourceInterID.ToString())
                            {
                                sReturn = "扫描条码源单，与所选源单不匹配！";
                                objCn.RollBack();
                                objCn.CnClose();
                                objCn.CnDispose();
                                return false;
                            }
                        }
                    }
                }

                //判断此数据已扫数量 （源单追单）
                dSetTemp = objCn.RunProcReturn("select sum(HQty) HQty from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HBillType=@HBillType and HSourceInterID=" + this.oModel.HSourceInterID.ToString() + " and HSourceEntryID=" + this.oModel.HSourceEntryID.ToString() + "   and HQty <> 0 ", "KF_PonderationBillMain_Temp", this.oModel);

                //如果扫描前数据的数量不为0
                if (this.oModel.HQtyMust != 0)
                {
                    // Just before this branch, the code sums HQty over rows with the same
                    // HInterID, bill type and source inter and entry IDs where HQty <> 0, i.e. the
                    // quantity already scanned for this source line. The branch then splits on
                    // whether the line has a planned quantity (HQtyMust) and whether the caller
                    // passed a quantity (sQty).
                    if (sQty == 0)
                    {
                        if (sErpClsID != "唯一条码")
                        {
                            // For barcodes of other types, the remaining quantity becomes the scan
                            // quantity. For example, HQtyMust 100 with 60 scanned gives HQty 40,
                            // and 100 scanned gives 0, which is rejected as exceeding the planned
                            // total. For '唯一条码' barcodes, HQty keeps whatever the caller put in
                            // oModel.
                            this.oModel.HQty = this.oModel.HQtyMust - ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HQty"]);
                            if (this.oModel.HQty <= 0)
                            {
                                sReturn = "扫描数量总和不能大于实际数量！";
                                objCn.RollBack();
                                objCn.CnClose();
                                objCn.CnDispose();
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // A caller-supplied quantity must not be negative. The rejection rolls
                        // back even though nothing has been written yet.
                        HQtyTemp = ClsPub.isDoule(sQty);
                        if (HQtyTemp < 0)
                        {
                            sReturn = "输入的数量不能小于0！";
                            objCn.RollBack();
                            objCn.CnClose();
                            objCn.CnDispose();
                            return false;
                        }
                        // Rejects when the line is already fully scanned. For example, HQtyMust
                        // 100 with 100 scanned fails, while 99 scanned passes this test. The test
                        // compares existing scans with the plan and does not add the new sQty.
                        if (this.oModel.HQtyMust <= ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HQty"]))
                        {
                            sReturn = "扫描数量总和不能大于实际数量！";
                            objCn.RollBack();
                            objCn.CnClose();
                            objCn.CnDispose();
                            return false;
                        }
                        else if (sErpClsID == "唯一条码" && this.oModel.HQty < HQtyTemp)
                        {
                            // For a '唯一条码' barcode whose model HQty is smaller than the entered
                            // sQty, HQty keeps the smaller model value. For example, a model HQty
                            // of 5 with sQty 8 inserts 5. The message set here is recomputed at
                            // the end from the same condition.
                            sReturn = "数量不足，已获取实际数量！";

                        }
                        else this.oModel.HQty = HQtyTemp;

                    }
                }
                //如果扫描前数据的数量为0
                else
                {
                    // Lines without a planned quantity take sQty directly when it is nonzero,
                    // after the same negative check and the same cap for '唯一条码' barcodes. With
                    // sQty 0 the caller's HQty is inserted unchanged.
                    if (sQty != 0)
                    {
                        HQtyTemp = ClsPub.isDoule(sQty);
                        if (HQtyTemp < 0)
                        {
                            sReturn = "输入的数量不能小于0！";
                            objCn.RollBack();
                            objCn.CnClose();
                            objCn.CnDispose();
                            return false;
                        }
                        if (sErpClsID == "唯一条码" && this.oModel.HQty < HQtyTemp)
                        {
                            sReturn = "数量不足，已获取实际数量！";
                        }else this.oModel.HQty = HQtyTemp;
                    }
                }


                // Scan rows are always written with HQtyMust 0, so later sums and plan-row
                // lookups, which filter on HQty, see this row as a scan and not as a plan.
                this.oModel.HQtyMust = 0;

                // Same column list and value binding as the plain AddNew_Source insert, using the
                // HQty chosen above.
                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HAuxPropID,HBatchNo,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo,HMTONo,HSTOCKORGID,HOWNERID " +
                    " ,HRelationInterID,HRelationEntryID,HRelationBillNo,HRedBlueFlag)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + "," + this.oModel.HAuxPropID.ToString() + ",@HBatchNo,@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo,@HMTONo," + this.oModel.HSTOCKORGID.ToString() + "," + this.oModel.HOWNERID.ToString()
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo"
                    + "," + Convert.ToString(this.oModel.HRedBlueFlag ? 1 : 0) + ")",ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                // The final message repeats the cap condition. HQtyTemp stays 0 when sQty was 0,
                // so that path always reports a plain save. A capped '唯一条码' scan reports that the
                // actual quantity was used instead.
                sReturn = sErpClsID == "唯一条码" && this.oModel.HQty < HQtyTemp ? "数量不足，已获取实际数量！" : "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// 增加一笔数据
        /// </summary>
        /// <returns></returns>
        public bool AddNew_More(ref string sReturn)
        {
            // Hands the insert to h_p_KF_PonderationBillMain_Temp_Add_Sell with bill identity,
            // barcode, in and out warehouse and place IDs, maker and the red/blue flag as 1 or 0.
            // This is the ten-argument call; AddNew_More_Sell further down calls the same
            // procedure with seven.
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("exec h_p_KF_PonderationBillMain_Temp_Add_Sell " + oModel.HInterID.ToString() + ",@HBillNo,@HBillType,@HBarCode," + oModel.HWhID.ToString() + "," + oModel.HStockPlaceID.ToString() + "," + oModel.HSCWHID.ToString() + "," + oModel.HOutStockPlaceID.ToString() + ",@HMaker," + Convert.ToString(this.oModel.HRedBlueFlag ? 1 : 0), ref ClsPub.sExeReturnInfo, oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Inserts one scan row for oModel, linking it to the plan row of the same material and aux
        /// property. For bill types 1202, 1201, 1203 and 1210 with the red/blue flag false, it
        /// first makes sure the scan's source matches one of the bill's planned source lines. Early
        /// rejections commit the still-empty transaction and return false with a message.
        /// </summary>
        public bool AddNew(ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                DataSet dSetTemp2 = new DataSet();
                DataSet dSetTemp3 = new DataSet();

                long HSourceInterID_Temp = 0;
                long HSourceEntryID_Temp = 0;

                // Source IDs as passed by the caller. The later lookup may replace oModel's copies
                // with the plan row's values, but the match loop uses these.
                long HSourceInterID = this.oModel.HSourceInterID;
                long HSourceEntryID = this.oModel.HSourceEntryID;
                // Set to true only when some plan row's source pair equals the caller's pair
                // exactly.
                bool Start = false;

                objCn.BeginTran();

                //判断物料是否对应
                if (this.oModel.HBillType == "1202" || this.oModel.HBillType == "1201" || this.oModel.HBillType == "1203" || this.oModel.HBillType == "1210")
                {
                    if (this.oModel.HRedBlueFlag == false)
                    {
                        // Reads the distinct source pairs of all plan rows (HQty = 0) for this
                        // HInterID across every bill type. An empty or null result skips the check
                        // entirely.
                        dSetTemp3 = objCn.RunProcReturn("select distinct HSourceInterID,HSourceEntryID from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HQty=0 " ,"KF_PonderationBillMain_Temp");
                        if (dSetTemp3 != null && dSetTemp3.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i <= dSetTemp3.Tables[0].Rows.Count - 1; i++)
                            {
                                HSourceInterID_Temp = ClsPub.isLong(dSetTemp3.Tables[0].Rows[i]["HSourceInterID"]);
                                HSourceEntryID_Temp = ClsPub.isLong(dSetTemp3.Tables[0].Rows[i]["HSourceEntryID"]);
                                // A plan row with a source while the caller has none (both IDs 0)
                                // ends the method at once, whatever later rows hold.
                                if ((HSourceInterID_Temp + HSourceEntryID_Temp) != 0 && (HSourceInterID + HSourceEntryID) == 0)
                                {
                                    objCn.Commit();
                                    objCn.CnClose();
                                    objCn.CnDispose();
                                    sReturn = "有源单单据，不允许扫描无源单条码！";
                                    return false;
                                }
                                // A differing pair just leaves Start false and moves on. Pairs
                                // whose IDs sum to 0 match neither test and also leave Start
                                // unchanged. Only an exact match such as (500, 3) against (500, 3)
                                // sets Start and stops the loop.
                                if ((HSourceInterID_Temp + HSourceEntryID_Temp) != 0 && (HSourceInterID != HSourceInterID_Temp || HSourceEntryID != HSourceEntryID_Temp))
                                {
                                    Start = false;
                                }
                                else if ((HSourceInterID_Temp + HSourceEntryID_Temp) != 0 && HSourceInterID == HSourceInterID_Temp && HSourceEntryID == HSourceEntryID_Temp)
                                {
                                    Start = true;
                                    break;
                                }
                            }
                            // Reached only when at least one plan row exists. If the loop never
                            // found an exact source match, the scan is refused with a source
                            // mismatch message.
                            if (!Start)
                            {
                                objCn.Commit();
                                objCn.CnClose();
                                objCn.CnDispose();
                                sReturn = "扫描条码源单，与所选源单不匹配！";
                                return false;
                            }
                        }
                    }
                }

                //判断源单是否存在鞥要扫的数量
                dSetTemp = objCn.RunProcReturn("select HQtyMust,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HBillType=@HBillType and HMaterID=" + this.oModel.HMaterID.ToString() + " and HAuxPropID=" + this.oModel.HAuxPropID.ToString() + " and HQty=0 ", "KF_PonderationBillMain_Temp", this.oModel);
                // The plan-row lookup matches HInterID, bill type, HMaterID and HAuxPropID with
                // HQty = 0. Only the first returned row is used when several match.
                if (dSetTemp != null && dSetTemp.Tables[0].Rows.Count > 0)
                {
                    //判断条码是否系统级唯一条码
                    DataSet dSetTemp23 = objCn.RunProcReturn("select HBarCodeType from Gy_BarCodeBill where HBarCode=@HBarCode", "Gy_BarCodeBill", this.oModel);
                    // Rows[0] assumes the barcode is registered in Gy_BarCodeBill; without a row
                    // the index throws and the transaction rolls back.
                    if (ClsPub.isStrNull(dSetTemp23.Tables[0].Rows[0]["HBarCodeType"]) != "唯一条码")
                    {
                        // Barcodes of other types take the whole planned quantity of the line as
                        // their HQty. For example, a plan row with HQtyMust 24 makes this scan 24,
                        // whatever the caller set. '唯一条码' barcodes keep the caller's HQty.
                        this.oModel.HQty = ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HQtyMust"]);
                    }

                    // Zeroed so the inserted row counts as a scan row, not another plan row.
                    this.oModel.HQtyMust = 0;

                    // The scan inherits the plan row's source IDs, bill type and bill number,
                    // overriding anything the caller had set on oModel.
                    this.oModel.HSourceInterID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceInterID"]);
                    this.oModel.HSourceEntryID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceEntryID"]);

                    this.oModel.HSourceBillType = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillType"]);
                    this.oModel.HSourceBillNo = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillNo"]);
                }
                else
                {
                    // With no matching plan row, the scan is inserted with the caller's HQty and
                    // source fields as given.
                    this.oModel.HQtyMust = 0;
                }

                // This insert has no HMTONo, HSTOCKORGID or HOWNERID columns, so those oModel
                // values are not stored on this path.
                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HAuxPropID,HBatchNo,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo" +
                    ",HRelationInterID,HRelationEntryID,HRelationBillNo,HRedBlueFlag)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + "," + this.oModel.HAuxPropID.ToString() + ",@HBatchNo,@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo"
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo"
                    + "," + Convert.ToString(this.oModel.HRedBlueFlag ? 1 : 0) + ")", ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Combines the source check of AddNew with the quantity rules of AddNew_Source(double).
        /// The source check here runs only for '唯一条码' barcodes. Plan rows supply HQtyMust and the
        /// source link, existing scans for that link limit the new quantity, and sQty 0 means take
        /// the remainder for barcodes of other types.
        /// </summary>
        public bool AddNew_sQty(double sQty, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                DataSet dSetTemp2 = new DataSet();
                DataSet dSetTemp3 = new DataSet();
                DataSet dSetTemp23 = new DataSet();

                long HSourceInterID_Temp = 0;
                long HSourceEntryID_Temp = 0;

                long HSourceInterID = this.oModel.HSourceInterID;
                long HSourceEntryID = this.oModel.HSourceEntryID;
                string sErpClsID = "";
                double HQtyTemp = 0;
                bool Start = false;

                objCn.BeginTran();

                //判断条码是否系统级唯一条码
                dSetTemp23 = objCn.RunProcReturn("select HBarCodeType from Gy_BarCodeBill where HBarCode=@HBarCode", "Gy_BarCodeBill", this.oModel);
                // The barcode type is read first because it gates both the source check and the
                // quantity rules. A barcode missing from Gy_BarCodeBill makes Rows[0] throw and
                // roll back.
                sErpClsID = ClsPub.isStrNull(dSetTemp23.Tables[0].Rows[0]["HBarCodeType"]);
                // Barcodes of other types skip the source check completely and go straight to the
                // plan-row lookup.
                if (sErpClsID == "唯一条码")
                {
                    //判断物料是否对应
                    if (this.oModel.HBillType == "1202" || this.oModel.HBillType == "1201" || this.oModel.HBillType == "1203" || this.oModel.HBillType == "1210")
                    {
                        if (this.oModel.HRedBlueFlag == false)
                        {
                            // Same loop as in AddNew: any source-linked plan row refuses a caller
                            // without a source, and the scan is accepted only if one plan row's
                            // pair equals the caller's pair exactly.
                            dSetTemp3 = objCn.RunProcReturn("select distinct HSourceInterID,HSourceEntryID from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HQty=0 " , "KF_PonderationBillMain_Temp");
                            if (dSetTemp3 != null && dSetTemp3.Tables[0].Rows.Count > 0)
                            {
                                for (int i = 0; i <= dSetTemp3.Tables[0].Rows.Count - 1; i++)
                                {
                                    HSourceInterID_Temp = ClsPub.isLong(dSetTemp3.Tables[0].Rows[i]["HSourceInterID"]);
                                    HSourceEntryID_Temp = ClsPub.isLong(dSetTemp3.Tables[0].Rows[i]["HSourceEntryID"]);
                                    if ((HSourceInterID_Temp + HSourceEntryID_Temp) != 0 && (HSourceInterID + HSourceEntryID) == 0)
                                    {
                                        objCn.Commit();
                                        objCn.CnClose();
                                        objCn.CnDispose();
                                        sReturn = "有源单单据，不允许扫描无源单条码！";
                                        return false;
                                    }
                                    if ((HSourceInterID_Temp + HSourceEntryID_Temp) != 0 && (HSourceInterID != HSourceInterID_Temp || HSourceEntryID != HSourceEntryID_Temp))
                                    {
                                        Start = false;
                                    }
                                    else if ((HSourceInterID_Temp + HSourceEntryID_Temp) != 0 && HSourceInterID == HSourceInterID_Temp && HSourceEntryID == HSourceEntryID_Temp)
                                    {
                                        Start = true;
                                        break;
                                    }
                                }
                                if (!Start)
                                {
                                    objCn.Commit();
                                    objCn.CnClose();
                                    objCn.CnDispose();
                                    sReturn = "扫描条码源单，与所选源单不匹配！";
                                    return false;
                                }
                            }
                        }
                    }
                }
                //判断源单是否存在鞥要扫的数量
                dSetTemp = objCn.RunProcReturn("select HQtyMust,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HBillType=@HBillType and HMaterID=" + this.oModel.HMaterID.ToString() + " and HAuxPropID=" + this.oModel.HAuxPropID.ToString() + " and HQty=0 ", "KF_PonderationBillMain_Temp", this.oModel);
                // When a plan row for the same material and aux property exists, the scan takes
                // its source link. The quantity is then checked against that line's HQtyMust minus
                // what is already scanned for the same source.
                if (dSetTemp != null && dSetTemp.Tables[0].Rows.Count > 0)
                {
                    this.oModel.HQtyMust = 0;

                    this.oModel.HSourceInterID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceInterID"]);
                    this.oModel.HSourceEntryID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceEntryID"]);
                    this.oModel.HSourceBillType = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillType"]);
                    this.oModel.HSourceBillNo = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillNo"]);

                    // Read before anything else changes, because HQtyMust on oModel was zeroed two
                    // lines earlier and the limit must come from the plan row.
                    double HQtyMustTemp = ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HQtyMust"]);

                    //判断此订单已扫数量
                    dSetTemp2 = objCn.RunProcReturn("select sum(HQty) HQty from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HBillType=@HBillType and HSourceInterID=" + this.oModel.HSourceInterID.ToString() + " and HSourceEntryID=" + this.oModel.HSourceEntryID.ToString() + "   and HQty <> 0 ", "KF_PonderationBillMain_Temp", this.oModel);
                    // Just before this, the sum of HQty <> 0 rows for this HInterID, bill type and
                    // source pair is read as the quantity already scanned. Zero sQty asks for the
                    // remainder; a nonzero sQty is an explicit quantity.
                    if (sQty == 0)
                    {
                        if (sErpClsID != "唯一条码")
                        {
                            // The remainder is the plan minus existing scans. For example,
                            // HQtyMust 50 with 20 scanned gives HQty 30. A remainder of 0 or less
                            // rolls back with a message telling the user to check the quantity
                            // against the receivable amount.
                            this.oModel.HQty = HQtyMustTemp - ClsPub.isDoule(dSetTemp2.Tables[0].Rows[0]["HQty"]);
                            if (this.oModel.HQty <= 0)
                            {
                                sReturn = "检查数量是否小于等于应收数量！";
                                objCn.RollBack();
                                objCn.CnClose();
                                objCn.CnDispose();
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Entered quantities must be zero or more, and the line must not already
                        // be fully scanned. For example, a plan of 50 with 20 scanned accepts sQty
                        // 10, while a plan of 50 with 50 scanned refuses any entry.
                        HQtyTemp = ClsPub.isDoule(sQty);
                        if (HQtyTemp < 0)
                        {
                            sReturn = "输入的数量不能小于0！";
                            objCn.RollBack();
                            objCn.CnClose();
                            objCn.CnDispose();
                            return false;
                        }
                        if (HQtyMustTemp <= ClsPub.isDoule(dSetTemp2.Tables[0].Rows[0]["HQty"]))
                        {
                            sReturn = "扫描数量总和不能大于实际数量！";
                            objCn.RollBack();
                            objCn.CnClose();
                            objCn.CnDispose();
                            return false;
                        }
                        else if (sErpClsID == "唯一条码" && this.oModel.HQty < HQtyTemp)
                        {
                            sReturn = "数量不足，已获取实际数量！";

                        }
                        else this.oModel.HQty = HQtyTemp;

                    }
                }
                else
                {
                    // Without a matching plan row, the scan is stored as unlinked: source IDs are
                    // set to 0 and source bill type and number to empty, whatever the caller
                    // supplied.
                    this.oModel.HQtyMust = 0;

                    this.oModel.HSourceInterID = 0;
                    this.oModel.HSourceEntryID = 0;

                    this.oModel.HSourceBillType = "";
                    this.oModel.HSourceBillNo = "";

                    // Only a nonzero sQty changes HQty here. The same negative check applies, and
                    // for '唯一条码' barcodes the smaller of model HQty and sQty is kept.
                    if (sQty != 0)
                    {
                        HQtyTemp = ClsPub.isDoule(sQty);
                        if (HQtyTemp < 0)
                        {
                            sReturn = "输入的数量不能小于0！";
                            objCn.RollBack();
                            objCn.CnClose();
                            objCn.CnDispose();
                            return false;
                        }
                        if (sErpClsID == "唯一条码" && this.oModel.HQty < HQtyTemp)
                        {
                            sReturn = "数量不足，已获取实际数量！";

                        }
                        else this.oModel.HQty = HQtyTemp;
                    }
                }

                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HAuxPropID,HBatchNo,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo,HMTONo,HSTOCKORGID,HOWNERID " +
                    " ,HRelationInterID,HRelationEntryID,HRelationBillNo,HRedBlueFlag)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + "," + this.oModel.HAuxPropID.ToString() + ",@HBatchNo,@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo,@HMTONo," + this.oModel.HSTOCKORGID.ToString() + "," + this.oModel.HOWNERID.ToString()
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo"
                    + "," + Convert.ToString(this.oModel.HRedBlueFlag ? 1 : 0) + ")", ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                // As in AddNew_Source(double), the message reflects whether a '唯一条码' scan was
                // capped below the entered quantity. When sQty was 0, HQtyTemp is 0 and the plain
                // save message is returned.
                sReturn = sErpClsID == "唯一条码" && this.oModel.HQty < HQtyTemp ? "数量不足，已获取实际数量！" : "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Attaches a source bill to a new bill in two procedure steps inside one transaction:
        /// h_p_WMS_ERPSourceBillToLocal, then h_p_IF_SourceBill_Check_Add. Every non-exception exit
        /// commits, so whatever both procedures wrote is kept even when the method returns false.
        /// </summary>
        public bool AddNew_Source(long sNewInterID, string sNewBillNo, string sNewBillType, string sSourceBillNo, string sSourceBillType, string sRedBlueflag, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                // Runs first so the check-and-add procedure that follows sees the source bill's
                // data; it returns nothing that this method reads.
                objCn.RunProc("exec h_p_WMS_ERPSourceBillToLocal @sSourceBillNo,@sSourceBillType", new { sSourceBillNo, sSourceBillType });
                // sNewInterID is concatenated; bill numbers, bill types and the red/blue flag
                // string are bound by name.
                dSetTemp = objCn.RunProcReturn("exec h_p_IF_SourceBill_Check_Add " + sNewInterID.ToString() + ",@sNewBillNo,@sNewBillType,@sSourceBillNo,@sSourceBillType,@sRedBlueflag", "h_p_IF_SourceBill_Check_Add", new { sNewBillNo, sNewBillType, sSourceBillNo, sSourceBillType, sRedBlueflag });
                if (dSetTemp == null || dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "null未知错误！";
                    return false;
                }
                // Status codes in the first cell: 1 means the source bill is already linked, 2
                // means the entered source number was not precise enough, and 9 is the only
                // success. Anything else, for example 0 or 5, ends with a generic unknown-error
                // message and false.
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 1)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "您扫描的源单已经被关联！不能再次操作！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 2)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "输入源单信息不准确，请输入较完整的单据号！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 9)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "保存成功！";
                    return true;
                }
                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "else未知错误！";
                return false;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Same two-step pattern as the seven-argument AddNew_Source, but the second step is
        /// h_p_WMS_PPBOMComplementQTY, which also receives the maker, a quantity and a plan mode.
        /// Status 1 here reports a wrong plan mode or an already linked source, 2 an imprecise
        /// source number, and 9 success; all non-exception exits commit.
        /// </summary>
        public bool AddNew_Source_MateOut(long sNewInterID, string sNewBillNo, string sNewBillType, string sSourceBillNo, string sSourceBillType, string sRedBlueflag, string sMaker, double sPPQty, long sPlanMode, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                objCn.RunProc("exec h_p_WMS_ERPSourceBillToLocal @sSourceBillNo,@sSourceBillType", new { sSourceBillNo, sSourceBillType });
                // sPPQty and sPlanMode are concatenated as numbers after the bound string
                // arguments, so their order must match the procedure's parameter list.
                dSetTemp = objCn.RunProcReturn("exec h_p_WMS_PPBOMComplementQTY " + sNewInterID.ToString() + ",@sNewBillNo,@sNewBillType,@sSourceBillNo,@sSourceBillType,@sRedBlueflag,@sMaker," + sPPQty.ToString() + "," + sPlanMode.ToString(), "h_p_WMS_PPBOMComplementQTY", new { sNewBillNo, sNewBillType, sSourceBillNo, sSourceBillType, sRedBlueflag, sMaker });
                if (dSetTemp == null || dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "null未知错误！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 1)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "您所选计划模式不对，或扫描的源单已经被关联！不能再次操作！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 2)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "输入源单信息不准确，请输入较完整的单据号！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 9)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "保存成功！";
                    return true;
                }
                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "else未知错误！";
                return false;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        public bool AddNew_More_ChangGui(long HInterID, long HMaterID, long HAuxPropID, string HMTONo, long HWhID, long HSPID, long HSCWhID, long HSCSPID, string HBatchNo, long HSourceInterID, long HSourceEntryID, string sBarCode, string sBillType, double sQty, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("exec h_p_KF_PonderationBillMain_Temp_Add_BatchNo " + HInterID.ToString() + ",@sBillType," + HMaterID.ToString() + "," + HAuxPropID.ToString() + ",@HMTONo," + HWhID.ToString() + "," + HSPID.ToString() + "," + HSCWhID.ToString() + "," + HSCSPID.ToString() + ",@HBatchNo," + HSourceInterID.ToString() + "," + HSourceEntryID.ToString() + ",@sBarCode," + sQty.ToString(), ref ClsPub.sExeReturnInfo, new { sBillType, HMTONo, HBatchNo, sBarCode });

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Mirror of the batch add above through h_p_KF_PonderationBillMain_Temp_Clear_BatchNo with
        /// the same argument order. On success it reports a reduction message instead of a save
        /// message.
        /// </summary>
        public bool AddNew_Clear_ChangGui(long HInterID, long HMaterID, long HAuxPropID, string HMTONo, long HWhID, long HSPID, long HSCWhID, long HSCSPID, string HBatchNo, long HSourceInterID, long HSourceEntryID, string sBarCode, string sBillType, double sQty, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("exec h_p_KF_PonderationBillMain_Temp_Clear_BatchNo " + HInterID.ToString() + ",@sBillType," + HMaterID.ToString() + "," + HAuxPropID.ToString() + ",@HMTONo," + HWhID.ToString() + "," + HSPID.ToString() + "," + HSCWhID.ToString() + "," + HSCSPID.ToString() + ",@HBatchNo," + HSourceInterID.ToString() + "," + HSourceEntryID.ToString() + ",@sBarCode," + sQty.ToString(), ref ClsPub.sExeReturnInfo, new { sBillType, HMTONo, HBatchNo, sBarCode });

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "减少成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Removes only scan rows (HQty &lt;&gt; 0) for one material, aux property, HMTONo and
        /// source line of a bill, so the plan row with HQty = 0 stays and the line can be scanned
        /// again. Runs on the inherited oCn without its own transaction.
        /// </summary>
        public bool DeleteByInterIDAndSource(long sHInterID, long sMaterID, long sHAuxPropID, string sHMTONo,long sSInterID, long sSEntryID, string sHBillType)
        {
            try
            {
                oCn.RunProc("Delete from " + this.MvarItemKey + " where HInterID=" + sHInterID.ToString() + " and HMaterID= " + sMaterID.ToString() + " and HAuxPropID= " + sHAuxPropID.ToString() + " and HMTONo=@sHMTONo and HBillType=@sHBillType and HSourceInterID=" + sSInterID.ToString() + " and HSourceEntryID=" + sSEntryID.ToString()+" and HQty<>0 ", ref ClsPub.sExeReturnInfo, new { sHMTONo, sHBillType });
                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// Deletes every row of this HInterID and bill type carrying the barcode, plan rows
        /// included if they have that barcode.
        /// </summary>
        public bool DeleteByBarCode(long sHInterID, string sBarCode, string sHBillType)
        {
            try
            {
                oCn.RunProc("Delete from " + this.MvarItemKey + " where HInterID=" + sHInterID.ToString() + " and HBillType=@sHBillType and HBarCode=@sBarCode", ref ClsPub.sExeReturnInfo, new { sHBillType, sBarCode });
                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// Clears the whole bill of one type from the temp table, plan and scan rows alike.
        /// </summary>
        public bool DeleteByInterID(long sHInterID, string sHBillType)
        {
            try
            {
                oCn.RunProc("Delete from " + this.MvarItemKey + " where HInterID=" + sHInterID.ToString() + " and HBillType=@sHBillType", ref ClsPub.sExeReturnInfo, new { sHBillType });
                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// Despite the parameter name, sHInterID is matched against HSourceInterID and sHEntryID
        /// against HSourceEntryID. Every row of that bill type pointing at the source line is
        /// deleted, across all HInterIDs.
        /// </summary>
        public bool DeleteByInterID(long sHInterID, long sHEntryID, string sHBillType)
        {
            try
            {
                oCn.RunProc("Delete from " + this.MvarItemKey + " where HSourceInterID=" + sHInterID.ToString() + " and HSourceEntryID=" + sHEntryID.ToString() + " and HBillType=@sHBillType", ref ClsPub.sExeReturnInfo, new { sHBillType });
                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// fifo表单状态改为1
        /// </summary>
        /// <param name="sHInterID"></param>
        /// <param name="sHBillType"></param>
        /// <returns></returns>
        public bool DeleteFIFOByInterID(long sHInterID, string sHBillType)
        {
            // Does not delete anything. It sets HlineStatus to 1 on the FIFO list rows of the bill
            // in Kf_ICInventory_FIFO_Tmp, so those rows remain for any reader that filters on the
            // status.
            try
            {
                oCn.RunProc("update Kf_ICInventory_FIFO_Tmp set HlineStatus =1 where HInterID=" + sHInterID.ToString() + " and HBillType=@sHBillType", ref ClsPub.sExeReturnInfo, new { sHBillType });
                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// Removes every row of the HInterID regardless of bill type.
        /// </summary>
        public bool DeleteBillList(long sHInterID)
        {
            try
            {
                oCn.RunProc("Delete from " + this.MvarItemKey + " where HInterID=" + sHInterID.ToString(), ref ClsPub.sExeReturnInfo);
                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// Deletes by the full identity of a scanned line: HInterID, bill number, bill type and
        /// barcode all have to match.
        /// </summary>
        public bool DeleteBill(long sHInterID, string HBillNo,string HBillType,string HBarCode)
        {
            try
            {
                oCn.RunProc("Delete from " + this.MvarItemKey + " where HInterID=" + sHInterID.ToString() + " and HBillNo=@HBillNo"
                    + " and HBillType=@HBillType" + " and HBarCode=@HBarCode", ref ClsPub.sExeReturnInfo, new { HBillNo, HBillType, HBarCode });
                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// Adds a scan row that must match an open line of the FIFO list in
        /// Kf_ICInventory_FIFO_Tmp. The quantity comes from the list's HSumQtyMust when sQty is an
        /// empty string, or from sQty parsed as a number otherwise. For bill types 2, 10, 5 and 1
        /// with the red/blue flag false, the same plan-row source check as AddNew runs first.
        /// </summary>
        public bool AddNew_sQty_FIFO(string sQty, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                DataSet dSetTemp3 = new DataSet();

                long HSourceInterID_Temp = 0;
                long HSourceEntryID_Temp = 0;

                long HSourceInterID = this.oModel.HSourceInterID;
                long HSourceEntryID = this.oModel.HSourceEntryID;
                bool Start = false;

                objCn.BeginTran();

                if (this.oModel.HBillType == "2" || this.oModel.HBillType == "10" || this.oModel.HBillType == "5" || this.oModel.HBillType == "1")
                {
                    if (this.oModel.HRedBlueFlag == false)
                    {
                        dSetTemp3 = objCn.RunProcReturn("select distinct HSourceInterID,HSourceEntryID from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HQty=0 ", "KF_PonderationBillMain_Temp");
                        if (dSetTemp3 != null && dSetTemp3.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i <= dSetTemp3.Tables[0].Rows.Count - 1; i++)
                            {
                                HSourceInterID_Temp = ClsPub.isLong(dSetTemp3.Tables[0].Rows[i]["HSourceInterID"]);
                                HSourceEntryID_Temp = ClsPub.isLong(dSetTemp3.Tables[0].Rows[i]["HSourceEntryID"]);
                                if ((HSourceInterID_Temp + HSourceEntryID_Temp) != 0 && (HSourceInterID + HSourceEntryID) == 0)
                                {
                                    objCn.Commit();
                                    objCn.CnClose();
                                    objCn.CnDispose();
                                    sReturn = "有源单单据，不允许扫描无源单条码！";
                                    return false;
                                }
                                if ((HSourceInterID_Temp + HSourceEntryID_Temp) != 0 && (HSourceInterID != HSourceInterID_Temp || HSourceEntryID != HSourceEntryID_Temp))
                                {
                                    Start = false;
                                }
                                else if ((HSourceInterID_Temp + HSourceEntryID_Temp) != 0 && HSourceInterID == HSourceInterID_Temp && HSourceEntryID == HSourceEntryID_Temp)
                                {
                                    Start = true;
                                    break;
                                }
                            }
                            if (!Start)
                            {
                                objCn.Commit();
                                objCn.CnClose();
                                objCn.CnDispose();
                                sReturn = "扫描条码源单，与所选源单不匹配！";
                                return false;
                            }
                        }
                    }
                }

                // The FIFO line must match bill type, material, warehouse, stock place
                // (oModel.HStockPlaceID against HSPID) and bill number with HQty = 0. If none
                // matches, the scan is refused before anything is written.
                dSetTemp = objCn.RunProcReturn("select  1  from Kf_ICInventory_FIFO_Tmp where  HBillType=@HBillType  and HMaterID=" + this.oModel.HMaterID.ToString() + " and HQty=0  and HWhID= " + this.oModel.HWhID.ToString() + " and HSPID= " + this.oModel.HStockPlaceID.ToString() + " and HBillNo= @HBillNo", "Kf_ICInventory_FIFO_Tmp", this.oModel);
                if (dSetTemp != null && dSetTemp.Tables[0].Rows.Count > 0)
                {
                    // Same filter run again to fetch the planned sum and source link; the first
                    // matching row is used.
                    dSetTemp = objCn.RunProcReturn("select HSumQtyMust,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo  from Kf_ICInventory_FIFO_Tmp where  HBillType=@HBillType  and HMaterID=" + this.oModel.HMaterID.ToString() + " and HQty=0  and HWhID= " + this.oModel.HWhID.ToString() + " and HSPID= " + this.oModel.HStockPlaceID.ToString() + " and HBillNo= @HBillNo", "Kf_ICInventory_FIFO_Tmp", this.oModel);
                    if (dSetTemp != null && dSetTemp.Tables[0].Rows.Count > 0)
                    {
                        // Only an exact empty string takes the list quantity. For example, sQty ""
                        // with HSumQtyMust 7 gives HQty 7, while "3" gives 3. A negative result
                        // from either path rolls back.
                        if (sQty == "")
                        {
                            this.oModel.HQty = ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HSumQtyMust"]);
                            if (this.oModel.HQty < 0)
                            {
                                sReturn = "检查数量是否小于等于实！";
                                objCn.RollBack();
                                objCn.CnClose();
                                objCn.CnDispose();
                                return false;
                            }
                        }
                        else
                        {
                            this.oModel.HQty = ClsPub.isDoule(sQty);
                            if (this.oModel.HQty < 0)
                            {
                                sReturn = "输入的数量不能小于0！";
                                objCn.RollBack();
                                objCn.CnClose();
                                objCn.CnDispose();
                                return false;
                            }
                        }

                        // The scan row stores HQtyMust 0 and takes the FIFO line's source IDs,
                        // bill type and number, overriding the caller's values.
                        this.oModel.HQtyMust = 0;

                        this.oModel.HSourceInterID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceInterID"]);
                        this.oModel.HSourceEntryID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceEntryID"]);
                        this.oModel.HSourceBillType = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillType"]);
                        this.oModel.HSourceBillNo = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillNo"]);
                    }
                    else
                    {
                        this.oModel.HQtyMust = 0;
                    }
                }
                else
                {
                    // Reached when the first lookup finds no FIFO line for these keys; the
                    // rollback and false tell the user to scan again.
                    sReturn = "物料、批次、仓位没有对应上，重新扫描！";
                    objCn.RollBack();
                    objCn.CnClose();
                    objCn.CnDispose();
                    return false;
                }

                // This insert has no HAuxPropID column, so the aux property from oModel is not
                // stored on this path.
                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HBatchNo,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo " +
                    " ,HRelationInterID,HRelationEntryID,HRelationBillNo,HRedBlueFlag)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + ",@HBatchNo,@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo"
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo"
                    + "," + Convert.ToString(this.oModel.HRedBlueFlag ? 1 : 0) + ")", ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Inserts oModel as a scan row, copying the source link of the first plan row (HQty = 0)
        /// with the same HInterID, bill type and material. There is no quantity check: HQty is
        /// whatever the caller set, and HQtyMust is always written as 0.
        /// </summary>
        public bool AddNew_CheckAdd(ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                //判断源单是否存在此要扫的数量
                dSetTemp = objCn.RunProcReturn("select HQtyMust,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo  from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HBillType=@HBillType  and HMaterID=" + this.oModel.HMaterID.ToString() + " and HQty=0 ", "KF_PonderationBillMain_Temp", this.oModel);
                if (dSetTemp != null && dSetTemp.Tables[0].Rows.Count > 0)
                {
                    this.oModel.HQtyMust = 0;

                    this.oModel.HSourceInterID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceInterID"]);
                    this.oModel.HSourceEntryID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceEntryID"]);

                    this.oModel.HSourceBillType = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillType"]);
                    this.oModel.HSourceBillNo = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillNo"]);
                }
                else
                {
                    this.oModel.HQtyMust = 0;
                }

                // Unlike the next overload, this insert includes HAuxPropID.
                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HAuxPropID,HBatchNo,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo " +
                    " ,HRelationInterID,HRelationEntryID,HRelationBillNo,HRedBlueFlag)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + "," + this.oModel.HAuxPropID.ToString() + ",@HBatchNo,@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo"
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo"
                    + "," + Convert.ToString(this.oModel.HRedBlueFlag ? 1 : 0) + ")", ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Like the parameterless AddNew_CheckAdd, but limits the scan by the line's planned
        /// quantity. Existing scans are summed over every row in the table with the same source
        /// pair and HQty &gt; 0, not only rows of this HInterID or bill type, so scans from other
        /// bills on the same source line count too.
        /// </summary>
        public bool AddNew_CheckAdd(double sQty, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                DataSet dSetTemp2 = new DataSet();
                objCn.BeginTran();


                dSetTemp = objCn.RunProcReturn("select HQtyMust,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo  from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HBillType=@HBillType  and HMaterID=" + this.oModel.HMaterID.ToString() + " and HQty=0 ", "KF_PonderationBillMain_Temp", this.oModel);
                if (dSetTemp != null && dSetTemp.Tables[0].Rows.Count > 0)
                {
                    this.oModel.HQtyMust = 0;

                    this.oModel.HSourceInterID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceInterID"]);
                    this.oModel.HSourceEntryID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceEntryID"]);

                    this.oModel.HSourceBillType = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillType"]);
                    this.oModel.HSourceBillNo = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillNo"]);

                    double HQtyMustTemp = ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HQtyMust"]);

                    //判断此订单已扫数量
                    dSetTemp2 = objCn.RunProcReturn("select sum(HQty) HQty from " + this.MvarItemKey + " where  HSourceInterID=" + this.oModel.HSourceInterID.ToString() + " and HSourceEntryID=" + this.oModel.HSourceEntryID.ToString() + "   and HQty > 0 ", "KF_PonderationBillMain_Temp");
                    // sQty 0 takes the remainder. For example, HQtyMust 30 with 18 already scanned
                    // on that source line gives HQty 12, and 30 scanned gives 0, which rolls back.
                    if (sQty == 0)
                    {
                        this.oModel.HQty = HQtyMustTemp - ClsPub.isDoule(dSetTemp2.Tables[0].Rows[0]["HQty"]);
                        if (this.oModel.HQty <= 0)
                        {
                            sReturn = "扫描数量总和不能大于实际数量！";
                            objCn.RollBack();
                            objCn.CnClose();
                            objCn.CnDispose();
                            return false;
                        }
                    }
                    else
                    {
                        // An explicit sQty becomes HQty first, then is checked. It must be zero or
                        // more, and the line must not already be fully scanned. For example, a
                        // plan of 30 with 30 scanned refuses the entry.
                        this.oModel.HQty = ClsPub.isDoule(sQty);
                        if (this.oModel.HQty < 0)
                        {
                            sReturn = "输入的数量不能小于0！";
                            objCn.RollBack();
                            objCn.CnClose();
                            objCn.CnDispose();
                            return false;
                        }
                        if (HQtyMustTemp <= ClsPub.isDoule(dSetTemp2.Tables[0].Rows[0]["HQty"]))
                        {
                            sReturn = "扫描数量总和不能大于实际数量！";
                            objCn.RollBack();
                            objCn.CnClose();
                            objCn.CnDispose();
                            return false;
                        }
                    }
                }
                else
                {
                    // With no plan row, the caller's HQty and source fields are inserted
                    // unchanged.
                    this.oModel.HQtyMust = 0;
                }

                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HBatchNo,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo " +
                    " ,HRelationInterID,HRelationEntryID,HRelationBillNo,HRedBlueFlag)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + ",@HBatchNo,@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo"
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo"
                    + "," + Convert.ToString(this.oModel.HRedBlueFlag ? 1 : 0) + ")", ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }

        }
        /// <summary>
        /// Adds a scan row guided by the FIFO list for bill types 24 and 41. The list row is found
        /// by HInterID, bill type, batch and barcode, and caps the scan quantity. Any other bill
        /// type inserts oModel without a lookup.
        /// </summary>
        public bool AddNew_FIFO(ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                // For bill type 24 the list's warehouse and place become the in-side HWhID and
                // HStockPlaceID.
                if (this.oModel.HBillType == "24")
                {
                    //判断源单是否存在此要扫的数量
                    dSetTemp = objCn.RunProcReturn("select HWHID,HSPID,HQty,HSumQtyMust,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo  from Kf_ICInventory_FIFO_Tmp where HInterID=" + this.oModel.HInterID.ToString() + " and HBillType=@HBillType  and HBatchNo=@HBatchNo and HBarCode=@HBarCode", "Kf_ICInventory_FIFO_Tmp", this.oModel);
                    if (dSetTemp != null && dSetTemp.Tables[0].Rows.Count > 0)
                    {
                        double HQty_Temp = ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HQty"]);
                        // Caps the scan at the list quantity. For example, a requested 10 against
                        // a list HQty of 6 inserts 6, while 4 stays 4.
                        if (this.oModel.HQty > HQty_Temp)
                        {
                            this.oModel.HQty = HQty_Temp;
                        }

                        this.oModel.HWhID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HWHID"]);
                        this.oModel.HStockPlaceID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSPID"]);
                        // This path keeps the list's HSumQtyMust on the scan row, unlike most
                        // inserts here, which write HQtyMust 0.
                        this.oModel.HQtyMust = ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HSumQtyMust"]);

                        this.oModel.HSourceInterID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceInterID"]);
                        this.oModel.HSourceEntryID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceEntryID"]);

                        this.oModel.HSourceBillType = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillType"]);
                        this.oModel.HSourceBillNo = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillNo"]);
                    }
                    else
                    {
                        // A barcode or batch absent from the FIFO list ends with a commit of the
                        // still-empty transaction, false, and a message to scan according to the
                        // FIFO list.
                        objCn.Commit();
                        objCn.CnClose();
                        objCn.CnDispose();
                        sReturn = "请根据先进先出清单扫码！";
                        return false;
                    }
                }
                else if (this.oModel.HBillType == "41")
                {
                    //判断源单是否存在此要扫的数量
                    dSetTemp = objCn.RunProcReturn("select HWHID,HSPID,HQty,HSumQtyMust,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo  from Kf_ICInventory_FIFO_Tmp where HInterID=" + this.oModel.HInterID.ToString() + " and HBillType=@HBillType  and HBatchNo=@HBatchNo and HBarCode=@HBarCode", "Kf_ICInventory_FIFO_Tmp", this.oModel);
                    if (dSetTemp != null && dSetTemp.Tables[0].Rows.Count > 0)
                    {
                        double HQty_Temp = ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HQty"]);
                        if (this.oModel.HQty > HQty_Temp)
                        {
                            this.oModel.HQty = HQty_Temp;
                        }

                        // For bill type 41 the list's warehouse and place go to the out-side
                        // HSCWHID and HOutStockPlaceID instead; quantity cap and source copying
                        // are the same as for type 24.
                        this.oModel.HSCWHID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HWHID"]);
                        this.oModel.HOutStockPlaceID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSPID"]);
                        this.oModel.HQtyMust = ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HSumQtyMust"]);

                        this.oModel.HSourceInterID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceInterID"]);
                        this.oModel.HSourceEntryID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceEntryID"]);

                        this.oModel.HSourceBillType = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillType"]);
                        this.oModel.HSourceBillNo = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillNo"]);
                    }
                    else
                    {
                        objCn.Commit();
                        objCn.CnClose();
                        objCn.CnDispose();
                        sReturn = "请根据先进先出清单扫码！";
                        return false;
                    }
                }

                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HBatchNo,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo " +
                    " ,HRelationInterID,HRelationEntryID,HRelationBillNo,HRedBlueFlag)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + ",@HBatchNo,@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo"
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo"
                    + "," + Convert.ToString(this.oModel.HRedBlueFlag ? 1 : 0) + ")", ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }

        }
        /// <summary>
        /// One-step variant of the source attach using h_p_CLD_SourceBill_Check_Add, with no local
        /// copy step first. Status 1 reports an imprecise source number and 9 is success; any other
        /// value returns false with a generic message. All non-exception exits commit.
        /// </summary>
        public bool AddNew_Source_CLD(long sNewInterID, string sNewBillNo, string sNewBillType, string sSourceBillNo, string sSourceBillType, string sRedBlueflag, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                dSetTemp = objCn.RunProcReturn("exec h_p_CLD_SourceBill_Check_Add " + sNewInterID.ToString() + ",@sNewBillNo,@sNewBillType,@sSourceBillNo,@sSourceBillType,@sRedBlueflag", "h_p_K3_SourceBill_Check_Add", new { sNewBillNo, sNewBillType, sSourceBillNo, sSourceBillType, sRedBlueflag });
                if (dSetTemp == null || dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "null未知错误！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 1)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "输入源单信息不准确，请输入较完整的单据号！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 9)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "保存成功！";
                    return true;
                }
                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "else未知错误！";
                return false;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Same as AddNew_Source_CLD but through h_p_CLD_SourceBill_Check_Add_CG, with identical
        /// argument order and identical status handling: 1 refuses, 9 succeeds, anything else is an
        /// unknown error.
        /// </summary>
        public bool AddNew_Source_CLD_CG(long sNewInterID, string sNewBillNo, string sNewBillType, string sSourceBillNo, string sSourceBillType, string sRedBlueflag, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                dSetTemp = objCn.RunProcReturn("exec h_p_CLD_SourceBill_Check_Add_CG " + sNewInterID.ToString() + ",@sNewBillNo,@sNewBillType,@sSourceBillNo,@sSourceBillType,@sRedBlueflag", "h_p_K3_SourceBill_Check_Add", new { sNewBillNo, sNewBillType, sSourceBillNo, sSourceBillType, sRedBlueflag });
                if (dSetTemp == null || dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "null未知错误！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 1)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "输入源单信息不准确，请输入较完整的单据号！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 9)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "保存成功！";
                    return true;
                }
                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "else未知错误！";
                return false;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Source attach through h_p_K3_SourceBill_Check_ChangeBox_Add, which also receives an
        /// existing bill's sInterID and sBillNo plus the maker. Status 1 and 9 are handled as in
        /// the CLD variants, and every non-exception exit commits.
        /// </summary>
        public bool AddNew_Source_ChangeBox(long sNewInterID, string sNewBillNo, string sNewBillType, string sSourceBillNo, string sSourceBillType, string sRedBlueflag,long sInterID,string sBillNo,string sMaker, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                // sNewInterID and sInterID are concatenated at different positions; the string
                // arguments in between are bound by name, so the concatenation order must follow
                // the procedure's parameter order.
                dSetTemp = objCn.RunProcReturn("exec h_p_K3_SourceBill_Check_ChangeBox_Add " + sNewInterID.ToString() + ",@sNewBillNo,@sNewBillType,@sSourceBillNo,@sSourceBillType,@sRedBlueflag," + sInterID.ToString() +",@sBillNo,@sMaker", "h_p_K3_SourceBill_Check_ChangeBox_Add", new { sNewBillNo, sNewBillType, sSourceBillNo, sSourceBillType, sRedBlueflag, sBillNo, sMaker });
                if (dSetTemp == null || dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "null未知错误！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 1)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "输入源单信息不准确，请输入较完整的单据号！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 9)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "保存成功！";
                    return true;
                }
                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "else未知错误！";
                return false;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Builds a FIFO-based source attach through h_p_K3_SourceBill_Check_FIFO_Add with the
        /// warehouse sHWHID, using status 1 for an imprecise source number and 9 for success.
        /// sRedBlueflag is accepted but not part of the call.
        /// </summary>
        public bool AddNew_Source_FIFO(long sNewInterID, string sNewBillNo, string sNewBillType, string sSourceBillNo, string sSourceBillType, long sHWHID, string sRedBlueflag, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                dSetTemp = objCn.RunProcReturn("exec h_p_K3_SourceBill_Check_FIFO_Add " + sNewInterID.ToString() + ",@sNewBillNo,@sNewBillType,@sSourceBillNo,@sSourceBillType," + sHWHID.ToString(), "h_p_K3_SourceBill_Check_FIFO_Add", new { sNewBillNo, sNewBillType, sSourceBillNo, sSourceBillType });
                if (dSetTemp == null || dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "null未知错误！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 1)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "输入源单信息不准确，请输入较完整的单据号！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 9)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "保存成功！";
                    return true;
                }
                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "else未知错误！";
                return false;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// CLD counterpart of AddNew_Source_FIFO. h_p_CLD_SourceBill_Check_FIFO_Add receives only
        /// bill numbers, types and the warehouse, not sNewInterID, and the status handling is the
        /// same.
        /// </summary>
        public bool AddNew_Source_FIFO_CLD(long sNewInterID, string sNewBillNo, string sNewBillType, string sSourceBillNo, string sSourceBillType, long sHWHID, string sRedBlueflag, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                dSetTemp = objCn.RunProcReturn("exec h_p_CLD_SourceBill_Check_FIFO_Add @sNewBillNo,@sNewBillType,@sSourceBillNo,@sSourceBillType," + sHWHID.ToString(), "h_p_K3_SourceBill_Check_FIFO_Add", new { sNewBillNo, sNewBillType, sSourceBillNo, sSourceBillType });
                if (dSetTemp == null || dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "null未知错误！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 1)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "输入源单信息不准确，请输入较完整的单据号！";
                    return false;
                }
                if (ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]) == 9)
                {
                    objCn.Commit();
                    objCn.CnClose();
                    objCn.CnDispose();
                    sReturn = "保存成功！";
                    return true;
                }
                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "else未知错误！";
                return false;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Inserts a scan row that takes its locations and batch from an existing row of the same
        /// HInterID, material and source line. The lookup has no HQty filter, so the first matching
        /// row may be a plan row or an earlier scan.
        /// </summary>
        public bool AddNew_Select_Check(ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                //判断源单是否存在此要扫的数量
                dSetTemp = objCn.RunProcReturn("select HQtyMust,HWhID,HStockPlaceID,HSCWHID,HOutStockPlaceID,HBatchNo   from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HMaterID=" + this.oModel.HMaterID.ToString() + " and HSourceInterID=" + this.oModel.HSourceInterID.ToString() + " and HSourceEntryID=" + this.oModel.HSourceEntryID.ToString(), "KF_PonderationBillMain_Temp");
                if (dSetTemp != null && dSetTemp.Tables[0].Rows.Count > 0)
                {
                    // When a matching row exists, the scan is written with HQtyMust 0 and that
                    // row's in and out warehouses, places and batch, overriding the caller's
                    // values. Without one, oModel is inserted exactly as the caller left it.
                    this.oModel.HQtyMust = 0;

                    this.oModel.HWhID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HWhID"]);
                    this.oModel.HStockPlaceID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HStockPlaceID"]);
                    this.oModel.HSCWHID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSCWHID"]);
                    this.oModel.HOutStockPlaceID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HOutStockPlaceID"]);
                    this.oModel.HBatchNo = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HBatchNo"]);
                }

                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HBatchNo,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo " +
                    " ,HRelationInterID,HRelationEntryID,HRelationBillNo,HRedBlueFlag)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + ",@HBatchNo,@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo"
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo"
                    + "," + Convert.ToString(this.oModel.HRedBlueFlag ? 1 : 0) + ")", ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Inserts a scan row for a chosen source line. Unlike AddNew_Select_Check, it copies the
        /// matched row's HQtyMust onto the new row instead of zeroing it, and changes nothing else
        /// on oModel.
        /// </summary>
        public bool AddNew_Select(ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                //判断源单是否存在此要扫的数量
                dSetTemp = objCn.RunProcReturn("select HQtyMust from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HMaterID=" + this.oModel.HMaterID.ToString() + " and HSourceInterID=" + this.oModel.HSourceInterID.ToString() + " and HSourceEntryID=" + this.oModel.HSourceEntryID.ToString(), "KF_PonderationBillMain_Temp");
                if (dSetTemp != null && dSetTemp.Tables[0].Rows.Count > 0)
                {
                    // With no match, HQtyMust keeps whatever the caller set on oModel.
                    this.oModel.HQtyMust = ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HQtyMust"]);
                }

                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HBatchNo,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo " +
                    " ,HRelationInterID,HRelationEntryID,HRelationBillNo,HRedBlueFlag)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + ",@HBatchNo,@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo"
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo"
                    + "," + Convert.ToString(this.oModel.HRedBlueFlag ? 1 : 0) + ")", ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Runs h_p_Kf_CheckStock_Add for one bill, warehouse and place in a transaction. Success
        /// only means no exception; the procedure's own result is not read.
        /// </summary>
        public bool AddNew_CheckStock(long HInterID, string HBillNo, string sBillType, long HWHID, long HSPID, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("exec h_p_Kf_CheckStock_Add " + HInterID.ToString() + ",@HBillNo,@sBillType," + HWHID.ToString() + "," + HSPID.ToString(), ref ClsPub.sExeReturnInfo, new { HBillNo, sBillType });

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Passes a material-level quantity change to h_p_KF_PonderationBillMain_Temp_Add_ChangGui
        /// and reports a save message. It differs from the int overload further down only in the
        /// double quantity and the message.
        /// </summary>
        public bool AddNew_More_ChangGui(long HInterID, long HMaterID, string sBillType, double sQty, ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("exec h_p_KF_PonderationBillMain_Temp_Add_ChangGui " + HInterID.ToString() + ",@sBillType," + HMaterID.ToString() + "," + sQty.ToString(), ref ClsPub.sExeReturnInfo, new { sBillType });

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        #endregion 函数


        #region ---常规操作---

        /// <summary>
        /// 增加一笔数据
        /// </summary>
        /// <returns></returns>
        public override bool AddNew()
        {
            // Base-class insert of oModel without HBatchNo, HAuxPropID, HRedBlueFlag or HMTONo. No
            // lookups, and no message is returned; failures only surface as the rethrown exception
            // after rollback.
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo " +
                    " ,HRelationInterID,HRelationEntryID,HRelationBillNo)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + ",@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo"
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo)", ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();

                return true;
            }
            catch (Exception ex)
            {
                objCn.RollBack();

                throw ex;
            }
        }
        //增加单品
        /// <summary>
        /// 增加一笔数据
        /// </summary>
        /// <returns></returns>
        public bool AddNew_More()
        {
            // Hands the insert to h_p_KF_PonderationBillMain_Temp_Add with HInterID, HWhID, bill
            // type, barcode, source IDs, source bill type and maker taken from oModel. No message
            // is produced.
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("exec h_p_KF_PonderationBillMain_Temp_Add " + oModel.HInterID.ToString() + "," + oModel.HWhID.ToString() + ",@HBillType,@HBarCode," + oModel.HSourceInterID.ToString() + "," + oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HMaker", ref ClsPub.sExeReturnInfo, oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                return true;
            }
            catch (Exception ex)
            {
                objCn.RollBack();

                throw ex;
            }
        }
        public bool AddNew_Sell()
        {
            // Inserts a scan row only when the bill already has some row for the same material.
            // Otherwise it rolls back and returns false without a message.
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                // No HQty or bill type filter, so the first row found may be a plan or a scan row
                // of any bill type. Its HQtyMust and source link are copied onto oModel before the
                // insert.
                dSetTemp = objCn.RunProcReturn("select * from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HMaterID=" + this.oModel.HMaterID.ToString(), "KF_PonderationBillMain_Temp");
                if (dSetTemp == null || dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.RollBack();
                    objCn.CnClose();
                    objCn.CnDispose();
                    return false;
                }

                this.oModel.HQtyMust = ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HQtyMust"]);

                this.oModel.HSourceInterID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceInterID"]);
                this.oModel.HSourceEntryID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceEntryID"]);

                this.oModel.HSourceBillType = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillType"]);
                this.oModel.HSourceBillNo = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillNo"]);

                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo " +
                    " ,HRelationInterID,HRelationEntryID,HRelationBillNo)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + ",@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo"
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo)", ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();

                return true;
            }
            catch (Exception ex)
            {
                objCn.RollBack();

                throw ex;
            }
        }
        public bool AddNew_More_Sell()
        {
            // Seven-argument call of h_p_KF_PonderationBillMain_Temp_Add_Sell: it passes HWhID and
            // HSCWHID but no stock places or red/blue flag, unlike the ten-argument call in
            // AddNew_More(ref string).
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("exec h_p_KF_PonderationBillMain_Temp_Add_Sell " + oModel.HInterID.ToString() + ",@HBillNo,@HBillType,@HBarCode," + oModel.HWhID.ToString() + "," + oModel.HSCWHID.ToString() + ",@HMaker", ref ClsPub.sExeReturnInfo, oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                return true;
            }
            catch (Exception ex)
            {
                objCn.RollBack();

                throw ex;
            }
        }
        public bool AddNew_Select()
        {
            // Inserts a scan row only when a row with the same HInterID, material and source line
            // exists. Its HQtyMust, source IDs, bill type and number are copied onto oModel; with
            // no match it rolls back and returns false.
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                DataSet dSetTemp = new DataSet();
                objCn.BeginTran();

                dSetTemp = objCn.RunProcReturn("select * from " + this.MvarItemKey + " where HInterID=" + this.oModel.HInterID.ToString() + " and HMaterID=" + this.oModel.HMaterID.ToString() + " and HSourceInterID=" + this.oModel.HSourceInterID.ToString() + " and HSourceEntryID=" + this.oModel.HSourceEntryID.ToString(), "KF_PonderationBillMain_Temp");
                if (dSetTemp == null || dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.RollBack();
                    objCn.CnClose();
                    objCn.CnDispose();
                    return false;
                }

                this.oModel.HQtyMust = ClsPub.isDoule(dSetTemp.Tables[0].Rows[0]["HQtyMust"]);

                this.oModel.HSourceInterID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceInterID"]);
                this.oModel.HSourceEntryID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0]["HSourceEntryID"]);

                this.oModel.HSourceBillType = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillType"]);
                this.oModel.HSourceBillNo = ClsPub.isStrNull(dSetTemp.Tables[0].Rows[0]["HSourceBillNo"]);

                objCn.RunProc("Insert into " + this.MvarItemKey +
                    "  (HInterID,HBillNo,HBillType,HMaterID,HProcID,HWhID,HSCWHID,HStockPlaceID,HOutStockPlaceID,HGroupID,HQty,HQtyMust,HPieceQty " +
                    " ,HBarCode,HAddr,HMaker,HMakeDate " +
                    " ,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo " +
                    " ,HRelationInterID,HRelationEntryID,HRelationBillNo)  " +
                    " Values(" + this.oModel.HInterID.ToString() + ",@HBillNo,@HBillType" + "," + this.oModel.HMaterID.ToString() + "," + this.oModel.HProcID.ToString() + "," + this.oModel.HWhID.ToString() + "," + this.oModel.HSCWHID.ToString() + "," + this.oModel.HStockPlaceID.ToString() + "," + this.oModel.HOutStockPlaceID.ToString() + "," + this.oModel.HGroupID.ToString() + "," + this.oModel.HQty.ToString() + "," + this.oModel.HQtyMust.ToString() + "," + this.oModel.HPieceQty.ToString()
                    + ",@HBarCode,@HAddr,@HMaker,getdate()"
                    + "," + this.oModel.HSourceInterID.ToString() + "," + this.oModel.HSourceEntryID.ToString() + ",@HSourceBillType,@HSourceBillNo"
                    + "," + this.oModel.HRelationInterID.ToString() + "," + this.oModel.HRelationEntryID.ToString() + ",@HRelationBillNo)", ref ClsPub.sExeReturnInfo, this.oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();

                return true;
            }
            catch (Exception ex)
            {
                objCn.RollBack();

                throw ex;
            }
        }
        public bool AddNew_More_Select()
        {
            // Same procedure call as AddNew_More_Select(ref string) without the message output.
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("exec h_p_KF_PonderationBillMain_Temp_Add_Select " + oModel.HInterID.ToString() + ",@HBillNo,@HBillType,@HBarCode,@HMaker," + oModel.HSourceInterID.ToString() + "," + oModel.HSourceEntryID.ToString(), ref ClsPub.sExeReturnInfo, oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                return true;
            }
            catch (Exception ex)
            {
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Hands the insert to h_p_KF_PonderationBillMain_Temp_Add_Check with material, the
        /// caller's HQty, barcode, maker and the red/blue flag as 1 or 0, and sets the save message
        /// when no exception occurs.
        /// </summary>
        public bool AddNew_Check(ref string sReturn)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("exec h_p_KF_PonderationBillMain_Temp_Add_Check " + oModel.HInterID.ToString() + ",@HBillNo,@HBillType," + oModel.HMaterID.ToString() + "," + oModel.HQty.ToString() + ",@HBarCode,@HMaker," + Convert.ToString(this.oModel.HRedBlueFlag ? 1 : 0), ref ClsPub.sExeReturnInfo, oModel);

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                sReturn = "保存成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Int-quantity version of the Add_ChangGui call; the quantity is concatenated as a whole
        /// number.
        /// </summary>
        public bool AddNew_More_ChangGui(long HInterID, long HMaterID, string sBillType, int sQty)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("exec h_p_KF_PonderationBillMain_Temp_Add_ChangGui " + HInterID.ToString() + ",@sBillType," + HMaterID.ToString() + "," + sQty.ToString(), ref ClsPub.sExeReturnInfo, new { sBillType });

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                return true;
            }
            catch (Exception ex)
            {
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Int-quantity version of the Add_BatchNo call. It passes no HMTONo, so the warehouse IDs
        /// directly follow HAuxPropID in the argument list, one position earlier than in the double
        /// overload above.
        /// </summary>
        public bool AddNew_More_ChangGui(long HInterID, long HMaterID, long HAuxPropID, long HWhID, long HSPID, long HSCWhID, long HSCSPID, string HBatchNo, long HSourceInterID, long HSourceEntryID, string sBarCode, string sBillType, int sQty)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("exec h_p_KF_PonderationBillMain_Temp_Add_BatchNo " + HInterID.ToString() + ",@sBillType," + HMaterID.ToString() + "," + HAuxPropID.ToString() + "," + HWhID.ToString() + "," + HSPID.ToString() + "," + HSCWhID.ToString() + "," + HSCSPID.ToString() + ",@HBatchNo," + HSourceInterID.ToString() + "," + HSourceEntryID.ToString() + ",@sBarCode," + sQty.ToString(), ref ClsPub.sExeReturnInfo, new { sBillType, HBatchNo, sBarCode });

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                return true;
            }
            catch (Exception ex)
            {
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// Int-quantity version of the Clear_BatchNo call, with the same argument order as the int
        /// Add_BatchNo overload, i.e. no HMTONo.
        /// </summary>
        public bool AddNew_Clear_ChangGui(long HInterID, long HMaterID, long HAuxPropID, long HWhID, long HSPID, long HSCWhID, long HSCSPID, string HBatchNo, long HSourceInterID, long HSourceEntryID, string sBarCode, string sBillType, int sQty)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();
                objCn.RunProc("exec h_p_KF_PonderationBillMain_Temp_Clear_BatchNo " + HInterID.ToString() + ",@sBillType," + HMaterID.ToString() + "," + HAuxPropID.ToString() + "," + HWhID.ToString() + "," + HSPID.ToString() + "," + HSCWhID.ToString() + "," + HSCSPID.ToString() + ",@HBatchNo," + HSourceInterID.ToString() + "," + HSourceEntryID.ToString() + ",@sBarCode," + sQty.ToString(), ref ClsPub.sExeReturnInfo, new { sBillType, HBatchNo, sBarCode });

                objCn.Commit();
                objCn.CnClose();
                objCn.CnDispose();
                return true;
            }
            catch (Exception ex)
            {
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// 通过ID修改一笔数据
        /// </summary>
        /// <returns></returns>
        public override bool ModifyByID(long sItemID)
        {
            SQLHelper.ClsCN objCn = new ClsCN();
            try
            {
                objCn.BeginTran();

                objCn.CnClose();
                objCn.CnDispose();

                objCn.Commit();

                return true;
            }
            catch (Exception ex)
            {
                objCn.RollBack();

                throw ex;
            }
        }
        /// <summary>
        /// 是否含有下级数据
        /// </summary>
        /// <param name="sCode"></param>
        /// <param name="sItemID"></param>
        /// <returns></returns>
        public override bool HavParentCode(string sCode, long sItemID)
        {
            try
            {

                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// 扫描条码
        /// </summary>
        /// <returns></returns>
        public bool IsBarCode(string sBarCode, long HInterID, string sBillType)
        {
            // Returns true when no row of this HInterID and bill type already has the barcode, so
            // a first scan passes and a repeat scan returns false. Any matching row, plan or scan,
            // counts.
            try
            {
                SQLHelper.ClsCN objCn = new ClsCN();
                DataSet dSetTemp = objCn.RunProcReturn("Select * from KF_PonderationBillMain_Temp Where HInterID=" + HInterID.ToString() + " and HBarCode=@sBarCode and HBillType=@sBillType", "KF_PonderationBillMain_Temp", ref ClsPub.sExeReturnInfo, new { sBarCode, sBillType });
                if (dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.CnClose();
                    objCn.CnDispose();
                    return true;
                }
                objCn.CnClose();
                objCn.CnDispose();
                return false;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// Returns true when Kf_ICStockBillSub_WMS holds no row for this HInterID and bill type,
        /// and false as soon as one exists.
        /// </summary>
        public bool IsSourceBill(long sHInterID, string sHBillType)
        {
            try
            {
                SQLHelper.ClsCN objCn = new ClsCN();
                DataSet dSetTemp = objCn.RunProcReturn("Select * from Kf_ICStockBillSub_WMS Where HInterID=" + sHInterID.ToString() + " and HBillType=@sHBillType", "Kf_ICStockBillSub_WMS", ref ClsPub.sExeReturnInfo, new { sHBillType });
                if (dSetTemp.Tables[0].Rows.Count == 0)
                {
                    objCn.CnClose();
                    objCn.CnDispose();
                    return true;
                }
                objCn.CnClose();
                objCn.CnDispose();
                return false;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// Deletes the bill's rows from Kf_ICStockBillSub_WMS, the table IsSourceBill checks, on
        /// the inherited oCn without a transaction.
        /// </summary>
        public bool DeleteByICStockBill(long sHInterID, string sHBillType)
        {
            try
            {
                oCn.RunProc("Delete from Kf_ICStockBillSub_WMS where HInterID=" + sHInterID.ToString() + " and HBillType=@sHBillType", ref ClsPub.sExeReturnInfo, new { sHBillType });
                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// 是否库存判断通过
        /// </summary>
        /// <returns></returns>
        public bool IsCheckStock_ICInventory(long sHInterID)
        {
            // Asks h_p_Kf_CheckStockBill_ICInventory about one bill; a first cell equal to 0 means
            // the stock check passed and returns true. Rows[0] assumes the procedure returns at
            // least one row; an empty result throws and the exception is rethrown.
            try
            {
                SQLHelper.ClsCN objCn = new ClsCN();
                DataSet dSetTemp1 = objCn.RunProcReturn(" exec h_p_Kf_CheckStockBill_ICInventory " + sHInterID.ToString(), "h_p_Kf_CheckStockBill_ICInventory", ref ClsPub.sExeReturnInfo);

                if (ClsPub.isDoule(dSetTemp1.Tables[0].Rows[0][0]) == 0)
                {
                    objCn.CnClose();
                    objCn.CnDispose();
                    return true;
                }
                objCn.CnClose();
                objCn.CnDispose();
                return false;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// 更新关联ID为1
        /// </summary>
        /// <param name="sHInterID"></param>
        /// <param name="sHBillType"></param>
        /// <returns></returns>
        public bool UpDateByRelationInterID(long sHInterID, string sHBillType)
        {
            try
            {
                // Sets HRelationInterID to 1 on every row of the bill of this type, plan and scan
                // rows alike, without touching HRelationEntryID or HRelationBillNo.
                oCn.RunProc("UpDate KF_PonderationBillMain_Temp set HRelationInterID=1 Where HInterID=" + sHInterID.ToString() + " and HBillType=@sHBillType", ref ClsPub.sExeReturnInfo, new { sHBillType });
                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        #endregion ---常规操作---
    }
}

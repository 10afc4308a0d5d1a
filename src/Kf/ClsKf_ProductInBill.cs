/*
 * Reads and writes product inbound stock bills in Kf_ICStockBillMain and Kf_ICStockBillSub through
 * the inherited oCn connection. ShowBill loads one bill's header into omodel and its lines into
 * DetailColl. The Add methods work the other way: they read header values from omodel, let stored
 * procedures build the line rows, insert the header, then run a fixed chain of procedures, all
 * keyed by omodel.HInterID, that update related orders, stock and ERP tables. Callers must fill
 * the omodel fields the chosen Add method reads before calling it. String values from omodel and
 * from parameters pass through SqlText before they are spliced into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pub_Class;
using DBUtility;
using Model;

namespace DAL
{
   /// <summary>
   /// oCn, BillType, HBillSubType and the MvarItemKey/MvarReportTitle members are inherited from
   /// ClsXt_BaseBill; this class only assigns or uses them.
   /// </summary>
   public class ClsKf_ProductInBill : ClsXt_BaseBill
    {
       /// <summary>
       /// Shared header state. ShowBill overwrites it in place, and every Add method reads its
       /// fields to build the header insert and the procedure arguments.
       /// </summary>
       public Model.ClsKf_ProductInBillMain omodel = new ClsKf_ProductInBillMain();
       /// <summary>
       /// Holds the lines loaded by ShowBill. The Add methods never read it, because their line
       /// rows are produced by stored procedures from HInterID and HBillNo.
       /// </summary>
       public List<Model.ClsKf_ProductInBillSub> DetailColl = new List<ClsKf_ProductInBillSub>();
       /// <summary>
       /// Both BillType and HBillSubType are set to "1202". The Add methods write these two values
       /// into the HBillType and HBillSubType columns of every header they insert.
       /// </summary>
       public ClsKf_ProductInBill()
           : base()
       {
           MvarItemKeyForWeb = "h_v_Kf_ProductInBillMain_ForWeb";
           MvarItemKeySubForWeb = "h_v_Kf_ProductInBillSub_ForWeb";
           MvarItemKeySub = "Kf_ICStockBillSub";
           MvarItemKeySub2 = "";
           MvarItemKeySub3 = "";
           MvarItemKeySub4 = "";
           MvarItemKey = "Kf_ICStockBillMain";
           MvarReportTitle = "产品入库单";
           this.BillType = "1202";
           HBillSubType = "1202";
       }
        /// <summary>
        /// The finalizer only releases the reference to the line list when the object is collected.
        /// </summary>
        ~ClsKf_ProductInBill()
        {
           DetailColl = null;
        }
       #region  显示单据
        /// <summary>
        /// Returns false only when no header row exists. Otherwise it fills omodel and DetailColl
        /// and returns true. Any exception is passed on to the caller.
        /// </summary>
        public override Boolean ShowBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // lngBillKey is numeric, so it is appended without quoting.
                string sql = "Select * from Kf_ICStockBillMain Where HInterID=" + lngBillKey.ToString();
                DataSet dstemp = oCn.RunProcReturn(sql, "Kf_ICStockBillMain");
                // This early return comes before DetailColl.Clear, so lines from an earlier load
                // remain in the list when the bill is not found.
                if (dstemp.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                 ////////基类赋值
                omodel.HYear = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HYear"]);
                // Only the columns read here are refreshed. Members such as HMainSourceBillType
                // and HBillerID keep whatever values omodel already held.
                omodel.HPeriod = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HPeriod"]);
                omodel.HBillType = ClsPub.isStrNull(dstemp.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(dstemp.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HInterID = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HInterID"]);
                omodel.HDate = ClsPub.isDate(dstemp.Tables[0].Rows[0]["HDate"]);
                // Columns read with ToString().Trim() become an empty string when the database
                // value is DBNull, because DBNull.ToString() returns an empty string.
                omodel.HBillNo = dstemp.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(dstemp.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HCheckItemNowID = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = dstemp.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBackDate = dstemp.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = dstemp.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = dstemp.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = dstemp.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HMaker = dstemp.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = dstemp.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = dstemp.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = dstemp.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HCloseDate = dstemp.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = dstemp.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HCloseType = ClsPub.isBool(dstemp.Tables[0].Rows[0]["HCloseType"]);
                omodel.HDeleteDate = dstemp.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = dstemp.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                
                
                // These business fields are the same ones the Add methods later write into the
                // header insert.
                omodel.HSupID=ClsPub.isLong(dstemp.Tables[0].Rows[0]["HSupID"]);
                omodel.HWHID = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HWHID"]);
                omodel.HSCWHID = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HSCWHID"]);
                omodel.HEmpID = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HEmpID"]);
                omodel.HManagerID = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HManagerID"]);
                omodel.HSecManagerID = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HSecManagerID"]);
                omodel.HKeeperID = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HKeeperID"]);
                omodel.HDeptID = ClsPub.isLong(dstemp.Tables[0].Rows[0]["HDeptID"]);
                omodel.HExplanation = ClsPub.isStrNull(dstemp.Tables[0].Rows[0]["HExplanation"]);
                omodel.HInnerBillNo = ClsPub.isStrNull(dstemp.Tables[0].Rows[0]["HInnerBillNo"]);
                omodel.HRedBlueFlag = ClsPub.isBool(dstemp.Tables[0].Rows[0]["HRedBlueFlag"]);

                // Lines are matched to the header by the same HInterID. The query has no ORDER BY,
                // so SQL does not guarantee the order of rows in DetailColl.
                string sql2 = "Select * from Kf_ICStockBillSub Where HInterID=" + lngBillKey.ToString();
                DataSet ds2 = oCn.RunProcReturn(sql2, "Kf_ICStockBillSub");
                // Clearing first means a reload replaces the previous lines instead of appending
                // to them.
                DetailColl.Clear();
                for (int i = 0; i < ds2.Tables[0].Rows.Count; i++)
                {
                    Model.ClsKf_ProductInBillSub  objDetail = new ClsKf_ProductInBillSub ();
                    objDetail.HInterID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HInterID"]);
                    objDetail.HEntryID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HEntryID"]);
                    objDetail.HSourceInterID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSourceInterID"]);
                    objDetail.HSourceEntryID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSourceEntryID"]);
                    objDetail.HSourceBillType = ds2.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    objDetail.HSourceBillNo = ds2.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    objDetail.HRelationQty = ClsPub.isDoule(ds2.Tables[0].Rows[i]["HRelationQty"]);
                    objDetail.HRelationMoney = ClsPub.isDoule(ds2.Tables[0].Rows[i]["HRelationMoney"]);
                    objDetail.HCloseMan = ClsPub.isStrNull(ds2.Tables[0].Rows[i]["HCloseMan"]);
                    objDetail.HCloseType = ClsPub.isBool(ds2.Tables[0].Rows[i]["HCloseType"]);
                    objDetail.HEntryCloseDate = ClsPub.isDate(ds2.Tables[0].Rows[i]["HEntryCloseDate"]);
                    objDetail.HRemark = ds2.Tables[0].Rows[i]["HRemark"].ToString().Trim();


                    objDetail.HMaterID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HMaterID"]);
                    objDetail.HPropertyID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HPropertyID"]);
                    objDetail.HSecUnitID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSecUnitID"]);
                    // The conversion rate is read as a single-precision value, while the quantity,
                    // price and money columns are read as doubles.
                    objDetail.HSecUnitRate = ClsPub.isSingle(ds2.Tables[0].Rows[i]["HSecUnitRate"]);
                    objDetail.HUnitID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HUnitID"]);
                    objDetail.HQtyMust = ClsPub.isDoule(ds2.Tables[0].Rows[i]["HQtyMust"]);
                    objDetail.HQty = ClsPub.isDoule(ds2.Tables[0].Rows[i]["HQty"]);
                    objDetail.HPrice = ClsPub.isDoule(ds2.Tables[0].Rows[i]["HPrice"]);
                    objDetail.HMoney = ClsPub.isDoule(ds2.Tables[0].Rows[i]["HMoney"]);
                    objDetail.HWHID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HWHID"]);
                    objDetail.HSCWHID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSCWHID"]);
                    objDetail.HSPID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSPID"]);
                    objDetail.HSCSPID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSCSPID"]);
                    objDetail.HSPGroupID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSPGroupID"]);
                    objDetail.HBatchNo = ClsPub.isStrNull(ds2.Tables[0].Rows[i]["HBatchNo"]);
                    objDetail.HEngineNum = ClsPub.isStrNull(ds2.Tables[0].Rows[i]["HEngineNum"]);
                    objDetail.HUnderPanNum = ClsPub.isStrNull(ds2.Tables[0].Rows[i]["HUnderPanNum"]);
                    objDetail.HLeaveFactCard = ClsPub.isStrNull(ds2.Tables[0].Rows[i]["HLeaveFactCard"]);
                    objDetail.HPOOrderInterID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HPOOrderInterID"]);
                    objDetail.HPOOrderEntryID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HPOOrderEntryID"]);
                    objDetail.HPOOrderBillNo = ClsPub.isStrNull(ds2.Tables[0].Rows[i]["HPOOrderBillNo"]);
                    objDetail.HSeOrderInterID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSeOrderInterID"]);
                    objDetail.HSeOrderEntryID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSeOrderEntryID"]);
                    objDetail.HSeOrderBillNo = ClsPub.isStrNull(ds2.Tables[0].Rows[i]["HSeOrderBillNo"]);

                    // Each database row becomes exactly one entry, so a bill with zero lines
                    // leaves DetailColl empty while ShowBill still reports success.
                    DetailColl.Add(objDetail);
                }


                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                // The message is set before rethrowing, so a caller that catches the exception can
                // read the reason from both the exception and sReturn.
                sReturn = ex.Message;
                throw (ex);
            }
        }
        #endregion
        #region 判断对应物料的即时库存
        /// <summary>
        /// Returns true only when the inventory view has a row for this material, warehouse and
        /// batch, and that row's first column is above zero. If several rows match, only the first
        /// one counts.
        /// </summary>
        public Boolean CheckStockQty(Int64 HMaterID, Int64  HWhID, string sBatchNo)
        {
            try
            {
                // The batch is quoted through SqlText. A null sBatchNo concatenates as an empty
                // string, so the filter becomes 批次=''.
                string sql = "Select 即时库存 from h_v_KF_ICInventoryList Where HMaterID=" + HMaterID.ToString() + " and HWHID=" + HWhID.ToString() + " and 批次='" + SqlText(sBatchNo) + "'";
                DataSet ds = oCn.RunProcReturn(sql, "h_v_KF_ICInventoryList");
                if (ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                // For example, an on-hand value of 0 or -3 gives false, and 5 gives true. A
                // missing row also gives false at the check above.
                if (ClsPub.isDoule(ds.Tables[0].Rows[0][0]) <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
        #endregion
       #region 生成产品入库单
        //写入此单据关联的子表的内部关联数据
        public Boolean AddBill_PDA(ref string sReturn)
        {
            // Saves a finished product inbound bill and posts it in a single transaction. The
            // header is inserted, lines are generated, and the bill is marked checked. The ERP
            // insert, ERP check, stock update and order-stock update procedures then run in a
            // fixed order. It returns false only when the period check fails. On success it
            // commits and returns true. Any later error rolls back the work and rethrows the
            // exception.
            try
            {
                ////生成年度期间
                string sYearPeriodReturn = "";
                int iYear = 0;
                int iPeriod = 0;
                // omodel.HDate is used only to pick the year and period. This check runs before
                // BeginTran, so the false return needs no rollback.
                if (Xt_BaseBillFun.Fun_AllowYearPeriod(omodel.HDate, ref  iYear, ref iPeriod, ref sYearPeriodReturn) == false)
                {
                    sReturn = sYearPeriodReturn;
                    return false;

                }
                // The computed year and period overwrite any values that ShowBill or the caller
                // put into omodel.
                omodel.HYear = iYear;
                omodel.HPeriod = iPeriod;
                ////开启事务
                oCn.BeginTran();
                ////第一步，删除当前单据头内码关联的主子表数据
                String strSql = "Delete From Kf_ICStockBillMain  where HInterID=" + omodel.HInterID.ToString();
                // Only the header row with this HInterID is deleted, so submitting the same key
                // again replaces the header.
                oCn.RunProc(strSql);
                //第二步，待生成的分录表写入单据内码，单据编号  
                string sql = "EXEC h_p_Kf_ProductInBillSub_Insert " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'";
                // The stored procedure creates the line rows from the bill key and bill number.
                // Later steps look up the lines through this same HInterID.
                oCn.RunProc(sql);
                //第三步，向单据头表插入记录
                string sql1 = "Insert Into Kf_ICStockBillMain   (HBillType,HBillSubType,HInterID,HBillNo,HDate,HMainSourceBillType,HYear,HPeriod," +
                    "HRemark,HMaker,HMakeDate,HSupID,HWHID,HSCWHID,HEmpID,HManagerID,HSecManagerID,HKeeperID,HDeptID,HExplanation,HInnerBillNo,HRedBlueFlag) " +
                    " values('" + this.BillType + "','" + HBillSubType + "'," +
                          omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "',convert(varchar(10),getdate(),120),'" + SqlText(omodel.HMainSourceBillType) + "', " +
                          omodel.HYear.ToString() + "," + omodel.HPeriod.ToString() + ",'" + SqlText(omodel.HRemark) + "','" + SqlText(omodel.HMaker) + "'," +
                          "convert(varchar(10),getdate(),120), " + omodel.HSupID.ToString() + "," + omodel.HWHID.ToString() + "," +
                          omodel.HSCWHID.ToString() + "," + omodel.HEmpID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HSecManagerID.ToString() + ", " +
                          omodel.HKeeperID.ToString() + "," + omodel.HDeptID.ToString() + ",'" + SqlText(omodel.HExplanation) + "','" + SqlText(omodel.HInnerBillNo) + "'," + ClsPub.BoolToString(omodel.HRedBlueFlag) +
                          ") ";
                // HDate and HMakeDate are stored as the server's current date, not omodel.HDate.
                // convert(varchar(10),getdate(),120) keeps only the yyyy-mm-dd part of style 120.
                oCn.RunProc(sql1);

                //第四步，生产指令单更新指令单已入量
                oCn.RunProc("exec h_p_Sc_UpDateICMORelation_Add " + omodel.HInterID.ToString());

                //第五步，回写审核信息，
                string sqlCheck = "Update Kf_ICStockBillMain Set HChecker='" + SqlText(omodel.HMaker) + "',HCheckDate=convert(varchar(10),getdate(),120),HBillStatus=2 where HInterID= " + omodel.HInterID.ToString();
                // The maker is recorded as the checker, the check date is set to today, and
                // HBillStatus becomes 2, so the bill is saved already checked.
                oCn.RunProc(sqlCheck);
                //第六步，写入ERP正式表
                oCn.RunProc("exec h_p_IFK3_ToERP_ProdInBill_Insert " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'," + omodel.HBillerID.ToString());
                //第七步，回写ERP正式表生产订单已入量和生产车间
                oCn.RunProc("exec h_p_IFK3_ToERP_ProdInBill_UpdateBillRelateData " + omodel.HInterID.ToString());

                //第八步，审核ERP产品入库单
                oCn.RunProc("exec h_p_IFK3_ToERP_ProdInBill_Check " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

                //第九步,更新库存控制表
                oCn.RunProc("exec h_p_IFK3_ToERP_ProdInBill_UpdateStock " + omodel.HInterID.ToString());

                //第十步,更新生产订单库存数量
                oCn.RunProc("exec h_p_IFK3_ToERP_ProdInBill_UpdateOrderStock " + omodel.HInterID.ToString());
                // All the procedure calls above share one transaction. If any of them throws, the
                // catch rolls back everything, including the earlier header delete and line
                // insert.
                sReturn = "新增单据成功！";
                // sReturn is set before Commit. If Commit throws, the catch replaces the message
                // with the exception text.
                oCn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                // RollBack runs before the rethrow, so no partial bill stays in the database when
                // the caller sees the exception.
                oCn.RollBack();
                throw (ex);
            }
        }
        #endregion
        #region 生成产品入库单--红冲
        //写入此单据关联的子表的内部关联数据
        public Boolean AddBill_PDA_Red(ref string sReturn)
        {
            // This is the red-flagged variant of AddBill_PDA. It uses a different line-insert
            // procedure and calls a relation-update procedure in place of the ERP posting chain.
            // It then asks an inventory barcode quantity control procedure to approve the result
            // before committing.
            try
            {
                ////生成年度期间
                string sYearPeriodReturn = "";
                int iYear = 0;
                int iPeriod = 0;
                // As in AddBill_PDA, a failed period check returns false before any transaction is
                // opened.
                if (Xt_BaseBillFun.Fun_AllowYearPeriod(omodel.HDate, ref  iYear, ref iPeriod, ref sYearPeriodReturn) == false)
                {
                    sReturn = sYearPeriodReturn;
                    return false;

                }
                omodel.HYear = iYear;
                omodel.HPeriod = iPeriod;
                ////开启事务
                oCn.BeginTran();
                ////第一步，删除当前单据头内码关联的主子表数据
                String strSql = "Delete From Kf_ICStockBillMain  where HInterID=" + omodel.HInterID.ToString();
                // Only the header row is removed before the lines are regenerated.
                oCn.RunProc(strSql);
                //第二步，待生成的分录表写入单据内码，单据编号  
                string sql = "EXEC h_p_Kf_ProductInBillSub_Red_Insert " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'";
                // The red line-insert procedure builds the line rows from HInterID and HBillNo.
                oCn.RunProc(sql);
                //第三步，向单据头表插入记录
                string sql1 = "Insert Into Kf_ICStockBillMain   (HBillType,HBillSubType,HInterID,HBillNo,HDate,HMainSourceBillType,HYear,HPeriod," +
                    "HRemark,HMaker,HMakeDate,HSupID,HWHID,HSCWHID,HEmpID,HManagerID,HSecManagerID,HKeeperID,HDeptID,HExplanation,HInnerBillNo,HRedBlueFlag) " +
                    " values('" + this.BillType + "','" + HBillSubType + "'," +
                          omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "',convert(varchar(10),getdate(),120),'" + SqlText(omodel.HMainSourceBillType) + "', " +
                          omodel.HYear.ToString() + "," + omodel.HPeriod.ToString() + ",'" + SqlText(omodel.HRemark) + "','" + SqlText(omodel.HMaker) + "'," +
                          "convert(varchar(10),getdate(),120), " + omodel.HSupID.ToString() + "," + omodel.HWHID.ToString() + "," +
                          omodel.HSCWHID.ToString() + "," + omodel.HEmpID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HSecManagerID.ToString() + ", " +
                          omodel.HKeeperID.ToString() + "," + omodel.HDeptID.ToString() + ",'" + SqlText(omodel.HExplanation) + "','" + SqlText(omodel.HInnerBillNo) + "'," + ClsPub.BoolToString(omodel.HRedBlueFlag) +
                          ") ";
                // The header uses the same column list and server-date values as the blue bill.
                // Any red/blue distinction is carried by omodel.HRedBlueFlag.
                oCn.RunProc(sql1);


                //第四步，采购入库通知单采购回写已入库量
                oCn.RunProc("exec h_p_Cg_UpDateProductInRelation_Red_Add " + omodel.HInterID.ToString());

                

                //第七步，回写审核人、审核日期和单据状态
                string sSql2 = "Update Kf_ICStockBillMain Set HChecker='" + SqlText(omodel.HMaker) + "',HCheckDate=convert(varchar(10),getdate(),120),HBillStatus=2 where HInterID= " + omodel.HInterID.ToString();
                // As in AddBill_PDA, the maker becomes the checker and the status becomes 2.
                oCn.RunProc(sSql2);


                //第八步~~~~~~~~~~
                DataSet ds = oCn.RunProcReturn("EXEC h_p_KF_ICInventoryBarCodeQtyCtrl  " + omodel.HInterID.ToString(), "h_p_KF_ICInventoryBarCodeQtyCtrl");
                // The control procedure must return 1 in the first column of its first row. When
                // it does not, the second column supplies the message. An empty result makes
                // Rows[0] throw, and the catch then rolls back and rethrows.
                if (ClsPub.isLong(ds.Tables[0].Rows[0][0]) != 1)
                {
                    sReturn = ClsPub.isStrNull(ds.Tables[0].Rows[0][1]);
                    // This is an explicit rollback with a false return, unlike the exception path,
                    // which rethrows.
                    oCn.RollBack();
                    return false;
                }

                sReturn = "新增单据成功！";
                // Commit happens only after the quantity control check has passed.
                oCn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oCn.RollBack();
                throw (ex);
            }
        }
        #endregion
        #region 发货站出库到坏货站入库
        /// <summary>
        /// Builds an inbound bill from a station-out source. It writes the lines and header, posts
        /// to ERP, updates relation data by source type, and then updates stock and checks the
        /// bill, in an order that depends on a stock-control flag and the auto-check setting. Every
        /// failure, including exceptions, is reported through sErrMsg and a false return. No
        /// exception is rethrown.
        /// </summary>
        public Boolean AddBill_StationOut_Bad(string sHSourceType, Pub_Class.ClsXt_SystemParameterMain oSystemParameterMain, ref string sErrMsg)
        {
            try
            {
                // When WMS_CampanyName matches either of the two listed names, this method neither
                // begins, commits nor rolls back a transaction. The same test guards every
                // transaction call below.
                if (!(oSystemParameterMain.WMS_CampanyName == "示例公司甲" || oSystemParameterMain.WMS_CampanyName == "示例公司乙"))
                {
                    this.oCn.BeginTran();
                }
                ////将保存的数据由ERP出库临时单据抽取到WMS中，写入临时单据（中间表）表
                DataSet dsTemp = oCn.RunProcReturn("EXEC h_p_Kf_ProductInBillSub_Insert_StationOutBad " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','" + SqlText(sHSourceType) + "'", "h_p_Kf_ProductInBillSub_Insert_StationOutBad");
                // A null DataSet or an empty first table counts as failure before anything else
                // has been written by this method.
                if (dsTemp == null || dsTemp.Tables[0].Rows.Count == 0)
                {
                    sErrMsg = "判断写入子表状态失败，未知错误！";
                    if (!(oSystemParameterMain.WMS_CampanyName == "示例公司甲" || oSystemParameterMain.WMS_CampanyName == "示例公司乙"))
                    {
                        oCn.RollBack();
                    }
                    return false;
                }
                // The line-insert procedure reports success by returning exactly "OK" in the first
                // cell. Any other value stops the method.
                if (ClsPub.isStrNull(dsTemp.Tables[0].Rows[0][0]) != "OK")
                {
                    sErrMsg = "单据号：" + omodel.HBillNo + "，写入子表失败！";
                    if (!(oSystemParameterMain.WMS_CampanyName == "示例公司甲" || oSystemParameterMain.WMS_CampanyName == "示例公司乙"))
                    {
                        oCn.RollBack();
                    }
                    return false;
                }
                //向单据头表插入记录
                string sql1 = "Insert Into Kf_ICStockBillMain   (HBillType,HBillSubType,HInterID,HBillNo,HDate,HMainSourceBillType,HYear,HPeriod," +
                    "HRemark,HMaker,HMakeDate,HSupID,HWHID,HSCWHID,HEmpID,HManagerID,HSecManagerID,HKeeperID,HDeptID,HExplanation,HInnerBillNo,HRedBlueFlag) " +
                    " values('" + this.BillType + "','" + HBillSubType + "'," +
                          omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "',convert(varchar(10),getdate(),120),'" + SqlText(omodel.HMainSourceBillType) + "', " +
                          omodel.HYear.ToString() + "," + omodel.HPeriod.ToString() + ",'" + SqlText(omodel.HRemark) + "','" + SqlText(omodel.HMaker) + "'," +
                          "convert(varchar(10),getdate(),120), " + omodel.HSupID.ToString() + "," + omodel.HWHID.ToString() + "," +
                          omodel.HSCWHID.ToString() + "," + omodel.HEmpID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HSecManagerID.ToString() + ", " +
                          omodel.HKeeperID.ToString() + "," + omodel.HDeptID.ToString() + ",'" + SqlText(omodel.HExplanation) + "','" + SqlText(omodel.HInnerBillNo) + "'," + ClsPub.BoolToString(omodel.HRedBlueFlag) +
                          ") ";
                // Unlike the PDA methods, this path neither computes the year and period nor
                // deletes an existing header. It writes omodel.HYear and omodel.HPeriod exactly as
                // the caller set them.
                oCn.RunProc(sql1);
                //第六步，写入ERP正式表
                oCn.RunProc("exec h_p_IFK3_ToERP_ProductInBill_Insert_New " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'," + omodel.HBillerID.ToString() + ",'" + SqlText(sHSourceType) + "'");

                // Only source type "3710" runs the extra relation update and the ICMO-specific
                // relate-data procedure. Every other value takes the generic relate-data
                // procedure.
                if (sHSourceType == "3710")
                {
                    //第四步，生产指令单更新指令单已入量
                    oCn.RunProc("exec h_p_Sc_UpDateRelation_ICMOToProductIn_Add " + omodel.HInterID.ToString());

                    //第七步，回写ERP正式表生产订单已入量和生产车间
                    oCn.RunProc("exec h_p_IFK3_ToERP_ProductInBill_UpdateBillRelateData_ICMO_New " + omodel.HInterID.ToString());

                }
                else
                {
                    //第七步，回写ERP正式表生产订单已入量和生产车间
                    oCn.RunProc("exec h_p_IFK3_ToERP_ProductInBill_UpdateBillRelateData_New " + omodel.HInterID.ToString());
                }


                ////判断是否更新
                DataSet dsTemp2 = oCn.RunProcReturn("exec h_p_IFK3_SaveUpdateStock ", "h_p_IFK3_SaveUpdateStock");
                // The flag is read from the second result table. A null DataSet or an empty second
                // table returns false, and a result with only one table makes Tables[1] throw into
                // the catch.
                if (dsTemp2 == null || dsTemp2.Tables[1].Rows.Count == 0)
                {
                    sErrMsg = "判断库存更新控制状态，未知错误！";
                    if (!(oSystemParameterMain.WMS_CampanyName == "示例公司甲" || oSystemParameterMain.WMS_CampanyName == "示例公司乙"))
                    {
                        oCn.RollBack();
                    }
                    return false;
                }
                // A flag of 1 updates stock before the optional check. For example, flag 1 with
                // AutoCheck "Y" runs stock, then order stock, then the header update, then the ERP
                // check.
                if (ClsPub.isLong(dsTemp2.Tables[1].Rows[0][0]) == 1) //允许更新
                {
                    //第九步,更新库存控制表  2015-05-20 修复变更
                    oCn.RunProc("exec h_p_IFK3_ToERP_ProductInBill_UpdateStock_New " + omodel.HInterID.ToString());
                    //第十步,更新生产订单库存数量 2015-05-20  修复变更
                    oCn.RunProc("exec h_p_IFK3_ToERP_ProductInBill_UpdateOrderStock_New " + omodel.HInterID.ToString());
                    // The auto-check header update sets the checker and check date but, unlike the
                    // PDA methods, leaves HBillStatus unchanged.
                    if (oSystemParameterMain.Kf_ProductInBill_AutoCheck == "Y")
                    {
                        //第五步，回写审核信息，
                        oCn.RunProc("Update Kf_ICStockBillMain Set HChecker='" + SqlText(omodel.HMaker) + "',HCheckDate=convert(varchar(10),getdate(),120) where HInterID= " + omodel.HInterID.ToString());
                        //第八步，审核ERP产品入库单
                        oCn.RunProc("exec h_p_IFK3_ToERP_ProductInBill_Check_New " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());
                    }
                }
                else //不允许更新
                {
                    // With any flag other than 1, stock is touched only when AutoCheck is "Y", and
                    // then only after the ERP check. With flag 0 and AutoCheck "N", neither the
                    // stock procedures nor the check run at all.
                    if (oSystemParameterMain.Kf_ProductInBill_AutoCheck == "Y")
                    {
                        //第五步，回写审核信息，
                        oCn.RunProc("Update Kf_ICStockBillMain Set HChecker='" + SqlText(omodel.HMaker) + "',HCheckDate=convert(varchar(10),getdate(),120) where HInterID= " + omodel.HInterID.ToString());
                        //第八步，审核ERP产品入库单
                        oCn.RunProc("exec h_p_IFK3_ToERP_ProductInBill_Check_New " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

                        //第九步,更新库存控制表  
                        oCn.RunProc("exec h_p_IFK3_ToERP_ProductInBill_UpdateStock_New " + omodel.HInterID.ToString());

                        //第十步,更新生产订单库存数量 2015-05-20
                        oCn.RunProc("exec h_p_IFK3_ToERP_ProductInBill_UpdateOrderStock_New " + omodel.HInterID.ToString());
                    }
                }
                // sErrMsg also carries the success text, so callers read one field for both
                // outcomes.
                sErrMsg = "新增单据成功！";

                // Commit uses the same company-name test as BeginTran, so a transaction opened
                // here is always closed here on the success path.
                if (!(oSystemParameterMain.WMS_CampanyName == "示例公司甲" || oSystemParameterMain.WMS_CampanyName == "示例公司乙"))
                {
                    oCn.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                // The exception text is added to a fixed prefix and false is returned. Callers of
                // this method therefore never see an exception, while the PDA methods rethrow
                // theirs.
                sErrMsg = "生成产品入库单失败！" + ex.Message;
                if (!(oSystemParameterMain.WMS_CampanyName == "示例公司甲" || oSystemParameterMain.WMS_CampanyName == "示例公司乙"))
                {
                    oCn.RollBack();
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal. A null value
        /// is returned unchanged and becomes empty text when concatenated.
        /// </summary>
        private static string SqlText(string sValue)
        {
            // For example, 2'x becomes 2''x, which SQL reads back as the original 2'x inside
            // quotes.
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }
    }
}

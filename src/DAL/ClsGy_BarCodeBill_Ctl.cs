/*
 * Keeps barcode records in the Gy_BarCodeBill table up to date through one ClsCN connection held
 * in oCn. It checks for duplicate numbers, counts prints, stops and restarts barcodes through
 * HStopflag, and deletes one or many barcodes through stored procedures. Each write runs between
 * oCn.BeginTran and oCn.Commit, with oCn.RollBack and a rethrow on an exception, so a failed
 * statement leaves no partial change from that call. Caller text goes into SQL literals only after
 * SqlText has doubled its quotes. Set_BPrintQty, DeleteBill and MulDeleteBill read a flag row,
 * close and dispose oCn, and return true with a message in sReturn when the flag is "1" or no row
 * comes back.
 */
using System;
using System.Data;
using System.Windows.Forms;
using SQLHelper;
using Pub_Class;
using Model;
using DBUtility;



namespace DAL
{
    public class ClsGy_BarCodeBill_Ctl : ClsGy_Base_Ctl
    {
        #region 变量定义

        /// <summary>
        /// 原条码编号
        /// </summary>
        public string HOldNumber;


        /// <summary>
        /// 权限名称 条码档案
        /// </summary>
        public const string ModRightName = "Gy_BarCodeBillList";

        /// <summary>
        /// 权限名称 条码档案修改
        /// </summary>
        public const string ModRightNameEdit = "Gy_BarCodeBillList_Edit";

        /// <summary>
        /// 权限名称 条码档案删除
        /// </summary>
        public const string ModRightNameDelete = "Gy_BarCodeBillList_Delete";

        /// <summary>
        /// 权限名称 条码档案打印
        /// </summary>
        public const string ModRightNamePrint = "Gy_BarCodeBillList_Print";

        /// <summary>
        /// 调用服务
        /// </summary>
        private ClsCN oCn = new ClsCN();

        /// <summary>
        /// 调用实体字段
        /// </summary>
        public Model.ClsGy_BarCodeBill_WMS_Model oModel = new ClsGy_BarCodeBill_WMS_Model();

        #endregion

        /// <summary>
        /// 构造函数 初始化表名和标题
        /// </summary>
        public ClsGy_BarCodeBill_Ctl()
        {
            // MvarItemKey is also the table name that HavParentCode puts after FROM, so it must
            // stay a real table name.
            MvarItemKey = "Gy_BarCodeBill";
            MvarReportTitle = "条码档案设置";
            oModel = new ClsGy_BarCodeBill_WMS_Model();
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string s)
        {
            // Null becomes an empty string and each ' becomes '', so a code such as A'B is sent as
            // 'A''B' and stays one literal; it is meant only for values placed inside single
            // quotes.
            return s == null ? "" : s.Replace("'", "''");
        }

        #region 重载函数

        /// <summary>
        /// 保存 条码档案
        /// </summary>
        /// <returns>成功TRUE；失败FALSE</returns>
        public override bool AddNew()
        {
            try
            {
                oCn.BeginTran();
                oCn.Commit();
            }
            catch (Exception er)
            {
                oCn.RollBack();
                throw (er);
            }
            return true;
        }

        /// <summary>
        /// 保存 条码档案
        /// </summary>
        /// <returns>成功TRUE；失败FALSE</returns>
        public override bool ModifyByID(long sItemID)
        {
            try
            {
                oCn.BeginTran();
                oCn.Commit();

            }
            catch (Exception er)
            {
                oCn.RollBack();
                throw (er);
            }
            return true;
        }

        /// <summary>
        /// 判断代码是否重复
        /// </summary>
        /// <param name="sCode"></param>
        /// <param name="sItemID"></param>
        /// <returns >true，false</returns>
        public override bool HavParentCode(string sCode, long sItemID)
        {
            try
            {
                // Only rows with HStopflag=0 count, so a barcode stopped by Cancelltion no longer
                // blocks its number. The HItemID<>sItemID term keeps the record being edited from
                // matching itself. For example, code B001 with sItemID 5, checked against a live
                // row with HItemID 7, returns true.
                DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HStopflag=0 and HNumber='" + SqlText(sCode) + "' and HItemID<>" + sItemID.ToString(), MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    // Only the first match is kept, and its id goes into oModel.HItemID so the
                    // caller can find the record that already holds the number.
                    oModel.HItemID = Convert.ToInt64(Ds.Tables[0].Rows[0]["HItemID"]);
                    return true;
                }
            }
            catch (Exception er)
            {
                throw (er);
            }
        }

        #endregion

        #region 各种Service

        /// <summary>
        /// 增加打印次数
        /// </summary>
        public bool Set_PrintQty(string sBarCode)
        {
            try
            {
                oCn.BeginTran();
                // isnull turns a null count into 0 before adding one, so an unprinted barcode goes
                // to 1; every row that shares the barcode is incremented.
                oCn.RunProc("update Gy_BarCodeBill set HPrintQty=isnull(HPrintQty,0)+1 where HBarCode='" + SqlText(sBarCode) + "'", ref ClsPub.sExeReturnInfo);
                oCn.Commit();
            }
            catch (Exception er)
            {
                oCn.RollBack();
                throw (er);
            }
            return true;
        }




        #endregion

        #region 各种Service

        /// <summary>
        /// 增加E打印次数
        /// </summary>
        public bool Set_EPrintQty(string sBarCode)
        {
            try
            {
                oCn.BeginTran();
                // The counting is done by the stored procedure; this method supplies the quoted
                // barcode and the transaction around the call.
                oCn.RunProc("exec h_p_Gy_BarCodePrintQty_Update '" + SqlText(sBarCode) + "'", ref ClsPub.sExeReturnInfo);
                oCn.Commit();
            }
            catch (Exception er)
            {
                oCn.RollBack();
                throw (er);
            }
            return true;
        }




        #endregion



        #region 各种Service

        /// <summary>
        /// 增加B打印次数
        /// </summary>
        public bool Set_BPrintQty(string sBarCode, ref string sReturn)
        {
            try
            {
                // No transaction is opened here. The first row of the procedure's result carries a
                // flag in column 0 and a message in column 1.
                DataSet Ds = oCn.RunProcReturn("exec h_p_Gy_BarCodeBPrintQty '" + SqlText(sBarCode) + "'", "h_p_Gy_BarCodeBPrintQty", ref ClsPub.sExeReturnInfo);
                // A null DataSet or an empty result is reported the same way as a refusal: true,
                // with a generic message.
                if (Ds == null || Ds.Tables[0].Rows.Count == 0)
                {
                    oCn.CnClose();
                    oCn.CnDispose();
                    sReturn = "null未知错误";
                    return true;
                }
                else
                {
                    // Flag "1" returns true with the procedure's message, and any other flag
                    // returns false with "正常！", so callers treat true as the problem case.
                    if (ClsPub.isStrNull(Ds.Tables[0].Rows[0][0]) == "1")
                    {
                        oCn.CnClose();
                        oCn.CnDispose();
                        sReturn = ClsPub.isStrNull(Ds.Tables[0].Rows[0][1]);
                        return true;
                    }
                    else
                    {
                        oCn.CnClose();
                        oCn.CnDispose();
                        sReturn = "正常！";
                        return false;
                    }
                }
            }
            catch (Exception erk)
            {
                // The message is set before the rethrow, so a caller that catches the exception
                // can still read it from sReturn.
                sReturn = erk.Message;
                throw (erk);
            }
        }



        #endregion




        #region 条码延期，终止
        /// <summary>
        /// 条码作废，终止
        /// </summary>
        public bool Cancelltion(string sBarCode)
        {
            try
            {
                oCn.BeginTran();
                // Setting HStopflag to 1 hides the barcode from HavParentCode's duplicate check
                // and from the view class's SQLName list, since both filter on HStopflag=0;
                // UnCancelltion reverses this.
                oCn.RunProc("update Gy_BarCodeBill set HStopflag=1 where HBarCode='" + SqlText(sBarCode) + "'", ref ClsPub.sExeReturnInfo);
                oCn.Commit();
            }
            catch (Exception er)
            {
                oCn.RollBack();
                throw (er);
            }
            return true;
        }

        /// <summary>
        /// 条码取消作废，终止
        /// </summary>
        public bool UnCancelltion(string sBarCode)
        {
            try
            {
                oCn.BeginTran();
                // Resetting the flag to 0 makes the number count again in HavParentCode, so it can
                // clash with another live record that has the same number.
                oCn.RunProc("update Gy_BarCodeBill set HStopflag=0 where HBarCode='" + SqlText(sBarCode) + "'", ref ClsPub.sExeReturnInfo);
                oCn.Commit();
            }
            catch (Exception er)
            {
                oCn.RollBack();
                throw (er);
            }
            return true;
        }

        #endregion



        #region 多用户删除

        /// <summary>
        ///多用户删除
        /// </summary>
        public bool DeleteByMul(string[] sSQL, ref string sReturn)
        {
            try
            {
                // All statements share one transaction, so an exception in any of them rolls back
                // the ones already run; an empty array opens and commits with nothing in between.
                oCn.BeginTran();
                for (int i = 0; i < sSQL.Length; i++)
                {
                    oCn.RunProc(sSQL[i], ref ClsPub.sExeReturnInfo);
                }

                // sExeReturnInfo is a shared static field that each RunProc overwrites, so sReturn
                // holds only what the last statement left there.
                sReturn = ClsPub.sExeReturnInfo;

                oCn.Commit();

            }
            catch (Exception er)
            {
                oCn.RollBack();
                throw (er);
            }
            return true;
        }
        #endregion



        #region 删除部分

        /// <summary>
        /// 删除条码
        /// </summary>
        public bool DeleteBill(long sHItemID, string sHBarCode, string CurUserName, ref string sReturn)
        {

            // The rights check comes first and uses the delete right name; a refusal returns true
            // with a message, which matches the true-means-problem convention of the procedure
            // result below.
            if (!ClsPub.Security_Log(ModRightNameDelete, 1, false, CurUserName))
            {
                sReturn = "您没有删除权限！";
                return true;
            }

            try
            {
                // Along with the id and the barcode, the procedure receives the user name,
                // computer name and IP address, and it answers with a flag in column 0 and its
                // text in HRemark.
                DataSet Ds = oCn.RunProcReturn("exec h_p_Gy_BarCodeBill_Delete " + sHItemID.ToString() + ",'" + SqlText(sHBarCode) + "','" + SqlText(CurUserName) + "','" + SqlText(ClsPub.ComputerName) + "','" + SqlText(ClsPub.IPAddress) + "'", "h_p_Gy_BarCodeBill_Delete", ref ClsPub.sExeReturnInfo);

                if (Ds == null || Ds.Tables[0].Rows.Count <= 0)
                {
                    oCn.CnClose();
                    oCn.CnDispose();
                    sReturn = "删除条码时发生错误！";
                    return true;
                }
                else
                {
                    // Flag "1" returns true with HRemark as the reason; any other flag returns
                    // false, also with HRemark, so callers read sReturn in both cases.
                    if (ClsPub.isStrNull(Ds.Tables[0].Rows[0][0]) == "1")
                    {
                        oCn.CnClose();
                        oCn.CnDispose();
                        sReturn = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HRemark"]);
                        return true;
                    }
                    else
                    {
                        oCn.CnClose();
                        oCn.CnDispose();
                        sReturn = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HRemark"]);
                        return false;
                    }
                }
            }
            catch (Exception er)
            {
                oCn.RollBack();
                throw (er);
            }
        }


        /// <summary>
        /// 删除多笔条码
        /// </summary>
        public bool MulDeleteBill(string sHItemID, string sHBarCode, string CurUserName, ref string sReturn)
        {

            if (!ClsPub.Security_Log(ModRightNameDelete, 1, false, CurUserName))
            {
                sReturn = "您没有删除权限！";
                return true;
            }

            try
            {
                // The ids arrive as one string and are sent quoted, unlike DeleteBill's numeric
                // id, so their format is whatever h_p_Gy_BarCodeBill_MulDelete expects.
                DataSet Ds = oCn.RunProcReturn("exec h_p_Gy_BarCodeBill_MulDelete '" + SqlText(sHItemID) + "','" + SqlText(sHBarCode) + "','" + SqlText(CurUserName) + "','" + SqlText(ClsPub.ComputerName) + "','" + SqlText(ClsPub.IPAddress) + "'", "h_p_Gy_BarCodeBill_MulDelete", ref ClsPub.sExeReturnInfo);

                // The result is read the same way as in DeleteBill: no row returns true with an
                // error text, flag "1" returns true with HRemark, and anything else returns false
                // with HRemark.
                if (Ds == null || Ds.Tables[0].Rows.Count <= 0)
                {
                    oCn.CnClose();
                    oCn.CnDispose();
                    sReturn = "批量删除条码时发生错误！";
                    return true;
                }
                else
                {
                    if (ClsPub.isStrNull(Ds.Tables[0].Rows[0][0]) == "1")
                    {
                        oCn.CnClose();
                        oCn.CnDispose();
                        sReturn = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HRemark"]);
                        return true;
                    }
                    else
                    {
                        oCn.CnClose();
                        oCn.CnDispose();
                        sReturn = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HRemark"]);
                        return false;
                    }
                }
            }
            catch (Exception er)
            {
                oCn.RollBack();
                throw (er);
            }
        }

        #endregion



    }
}

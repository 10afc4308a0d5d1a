/*
 * Reads barcode records into model objects. GetInfoByID and GetInfoByNumber query the
 * Gy_BarCodeBill table and fill omodel through GetInfo. GetInfoByNumber_View and
 * GetInfoForReportByNumber_View query two database views and fill the wider omodel_View through
 * GetInfo_View. Each lookup returns false when no row matches; otherwise it copies only the first
 * row into a new model object, so earlier references keep their old values. SQLName holds a list
 * query of live barcodes, and exceptions from a query or from a missing column are rethrown
 * unchanged.
 */
using System;
using System.Data;
using SQLHelper;
using Pub_Class;
using Model;
using DBUtility;


namespace DAL
{
    /// <summary>
    /// ClsGy_BarCodeBill_View数据控制
    /// </summary>
    public class ClsGy_BarCodeBill_View : ClsGy_Base_View
    {
        /// <summary>
        /// 调用实体字段
        /// </summary>
        public Model.ClsGy_BarCodeBill_WMS_Model omodel = new ClsGy_BarCodeBill_WMS_Model();

        /// <summary>
        /// 调用实体字段
        /// </summary>
        public Model.ClsGy_BarCodeBill_WMS_Model_View omodel_View = new ClsGy_BarCodeBill_WMS_Model_View();

        /// <summary>
        /// 调用服务
        /// </summary>
        public ClsCN oCn = new ClsCN();


        /// <summary>
        /// constructor function initialize the services and itemkey
        /// </summary>
        public ClsGy_BarCodeBill_View()
        {

            MvarReportTitle = "条码档案设置";
            MvarItemKey = "Gy_BarCodeBill";
            // The aliases give the result columns Chinese headings, barcodes stopped by
            // Cancelltion are left out, and rows come back in id order.
            SQLName = @"Select HItemID,HNumber 条码档案代码,HName 条码档案 from Gy_BarCodeBill where HStopflag=0 Order by HItemID ";

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string s)
        {
            // Same rule as the controller's copy: null gives an empty string and each ' is
            // doubled, for values placed inside single quotes.
            return s == null ? "" : s.Replace("'", "''");
        }

        /// <summary>
        /// 实现属性Dispose接口
        /// </summary>
        public void Dispose()
        {
            // Releases nothing itself and does not touch oCn; it only tells the garbage collector
            // to skip finalization for this object.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 根绝ID查询资料
        /// </summary>
        /// <param name="sItemID">条码ID</param>
        /// <returns >有收获：true；无收获：false</returns>
        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                // The id's text is placed in quotes; when no row matches, the method returns false
                // and omodel is left unchanged.
                DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID.ToString() + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    return GetInfo(Ds);
                }
            }
            catch (Exception er)
            {
                throw (er);
            }
        }

        /// <summary>
        /// 根绝条码精确查询资料
        /// </summary>
        /// <param name="sNumber">条码</param>
        /// <returns>true：有收获；false:无收获</returns>
        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                // The match is on HBarCode even though the method name says number; if several
                // rows share a barcode, GetInfo uses only the first.
                DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HBarCode='" + SqlText(sNumber) + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    return GetInfo(Ds);
                }
            }
            catch (Exception er)
            {
                throw (er);
            }
        }

        /// <summary>
        /// 实现DataSet转换成Model实体
        /// </summary>
        /// <param name="Ds">输入DataSet</param>
        /// <returns>成功true;失败false</returns>
        public override bool GetInfo(DataSet Ds)
        {
            try
            {
                // A new model is built on each call, so no field from a previous record survives;
                // every column read below must exist in the table, or the indexer throws and the
                // exception is rethrown.
                omodel = new ClsGy_BarCodeBill_WMS_Model();
                
                // Only row 0 is read, and callers check the row count before calling, so an empty
                // table passed in directly would throw here.
                omodel.HItemID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HItemID"]);
                omodel.HBarCode = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBarCode"]);
                omodel.HBarCodeType = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBarCodeType"]);
                omodel.HBatchNo = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBatchNo"]);
                omodel.HMaterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HMaterID"]);
                omodel.HUnitID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HUnitID"]);
                omodel.HQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HQty"]);
                omodel.HSupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSupID"]);
                omodel.HGroupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HGroupID"]);

                omodel.HRemark = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HRemark"]);
                omodel.HSourceBillNo = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSourceBillNo"]);
                omodel.HSourceBillType = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSourceBillType"]);
                omodel.HSourceInterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceInterID"]);
                omodel.HSourceEntryID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceEntryID"]);
                omodel.HMTONo = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HMTONo"]);
                return true;

            }
            catch (Exception er)
            {
                throw (er);
            }
        }


        /// <summary>
        /// 根绝编号精确查询资料
        /// </summary>
        /// <param name="sNumber">条码</param>
        /// <returns >true,false</returns>
        public bool GetInfoByNumber_View(string sNumber)
        {
            try
            {
                // This view supplies name columns such as HMaterName, HUnitName, HSupName and
                // HWhName that GetInfo does not read, which is why GetInfo_View is used here.
                DataSet Ds = oCn.RunProcReturn("Select * from h_v_Gy_BarCodeBill Where HBarCode='" + SqlText(sNumber) + "'", "h_v_Gy_BarCodeBill", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    return GetInfo_View(Ds);
                }
            }
            catch (Exception er)
            {
                throw (er);
            }
        }

        /// <summary>
        /// 根绝编号精确查询资料
        /// </summary>
        /// <param name="sNumber">条码</param>
        /// <returns >true,false</returns>
        public bool GetInfoForReportByNumber_View(string sNumber)
        {
            try
            {
                // The report view goes through the same GetInfo_View, so it must expose every
                // column that method reads, or the lookup throws.
                DataSet Ds = oCn.RunProcReturn("Select * from h_v_Gy_BarCodeBillForReport Where HBarCode='" + SqlText(sNumber) + "'", "h_v_Gy_BarCodeBillForReport", ref ClsPub.sExeReturnInfo);
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    return GetInfo_View(Ds);
                }
            }
            catch (Exception er)
            {
                throw (er);
            }
        }



        /// <summary>
        /// 把DataSet转换成Model实体
        /// </summary>
        /// <param name="Ds">输入DataSet</param>
        /// <returns>成功true;失败false</returns>
        public bool GetInfo_View(DataSet Ds)
        {
            try
            {
                // The object is replaced before any column is read, so an exception part-way
                // through leaves omodel_View as a new, partly filled object.
                omodel_View = new ClsGy_BarCodeBill_WMS_Model_View();
                omodel_View.HItemID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HItemID"]);
                omodel_View.HBarCode = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBarCode"]);
                omodel_View.HBarCodeType = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBarCodeType"]);
                omodel_View.HBatchNo = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBatchNo"]);
                omodel_View.HMaterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HMaterID"]);
                omodel_View.HMaterNumber = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HMaterNumber"]);
                omodel_View.HMaterName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HMaterName"]);
                omodel_View.HMaterModel = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HMaterModel"]);
                omodel_View.HUnitID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HUnitID"]);
                omodel_View.HUnitName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HUnitName"]);
                omodel_View.HQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HQty"]);
                omodel_View.HinitQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HinitQty"]);                  //条码初始数量
                omodel_View.HSupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSupID"]);
                omodel_View.HSupName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSupName"]);
                omodel_View.HGroupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HGroupID"]);
                omodel_View.HGroupName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HGroupName"]);
                omodel_View.HDeptID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HDeptID"]);
                omodel_View.HDeptName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HDeptName"]);
                omodel_View.HRemark = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HRemark"]);
                omodel_View.HSourceBillNo = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSourceBillNo"]);
                omodel_View.HBarCodeStatus = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBarCodeStatus"]);

                omodel_View.HSourceBillType = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSourceBillType"]);

                omodel_View.HSourceInterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceInterID"]);
                omodel_View.HSourceEntryID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceEntryID"]);
                // The columns are read as HWhID and HWhName but stored in HWHID and HWHName, so
                // renaming either side must keep this mapping.
                omodel_View.HWHID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HWhID"]);
                omodel_View.HWHName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HWhName"]);
                // HDate is the only value converted with ClsPub.isDate; ids use isLong, quantities
                // use isDoule and text uses isStrNull.
                omodel_View.HDate = ClsPub.isDate(Ds.Tables[0].Rows[0]["HDate"]);
                omodel_View.HInstructID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HInstructID"]);
                omodel_View.HInstructNo = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HInstructNo"]);
                omodel_View.HSeOrderBillID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSeOrderBillID"]);
                omodel_View.HSeOrderBillNo = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSeOrderBillNo"]);
                omodel_View.HAuxPropID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HAuxPropID"]);
                omodel_View.HAuxPropName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HAuxPropName"]);
                omodel_View.HMTONo = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HMTONo"]);
                omodel_View.HSTOCKORGID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSTOCKORGID"]);//erp内部组织ID
                omodel_View.HOWNERID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HOWNERID"]);//货主
                return true;

            }
            catch (Exception er)
            {
                throw (er);
            }
        }
    }

}

/*
 * Loads the first row of Xt_SystemParameter into omodel, reading each column as trimmed text, and
 * reports failure through a return value and message rather than an exception.
 */
using System;
using System.Data;

namespace Pub_Class
{
    /// <summary>
    /// 系统参数（表 Xt_SystemParameter，一行）
    /// </summary>
    public class ClsXt_SystemParameter
    {
        public ClsXt_SystemParameterMain omodel = new ClsXt_SystemParameterMain();

        public bool ShowBill(ref string sErrMsg)
        {
            SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
            DataSet ds = oCn.RunProcReturn("select * from Xt_SystemParameter", "Xt_SystemParameter", ref sErrMsg);
            oCn.CnDispose();
            // A null DataSet means the query failed, so the message RunProcReturn wrote is kept
            // after the fixed text; an empty table adds nothing.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
            {
                sErrMsg = "系统参数未找到！" + (ds == null ? sErrMsg : "");
                return false;
            }
            DataRow oRow = ds.Tables[0].Rows[0];
            // A fresh object is built on every successful load, so no value from an earlier load
            // stays behind.
            omodel = new ClsXt_SystemParameterMain();
            omodel.WMS_CampanyName = ClsPub.isStrNull(oRow["WMS_CampanyName"]);
            omodel.Kf_ProductInBill_AutoCheck = ClsPub.isStrNull(oRow["Kf_ProductInBill_AutoCheck"]);
            omodel.WMS_MouldManagerCtl = ClsPub.isStrNull(oRow["WMS_MouldManagerCtl"]);
            omodel.Kf_MateOutBill_FIFOCtl = ClsPub.isStrNull(oRow["Kf_MateOutBill_FIFOCtl"]);
            omodel.Kf_MateOutBill_SimpleMode = ClsPub.isStrNull(oRow["Kf_MateOutBill_SimpleMode"]);
            omodel.Kf_SellOutBill_FIFOCtl = ClsPub.isStrNull(oRow["Kf_SellOutBill_FIFOCtl"]);
            omodel.Kf_EntrustOutBill_FIFOCtl = ClsPub.isStrNull(oRow["Kf_EntrustOutBill_FIFOCtl"]);
            return true;
        }
    }
}

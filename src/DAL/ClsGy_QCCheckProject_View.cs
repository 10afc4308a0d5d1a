/*
 * Reads one record of the Gy_QCCheckProjectMain table into a model object, found either by its
 * HinterID or by its HBillNo. Both lookups build a Select * query on the table named in
 * MvarItemKey. They return false when no row comes back, and otherwise pass the DataSet to
 * GetInfo, which fills omodel from the first row. The constructor sets that table name and the
 * list and drop-down SQL strings inherited from ClsGy_Base_View, so it has run before any lookup.
 */
using System;
using Pub_Class;
using System.Data;
using SQLHelper;
using Model;
using DBUtility;


namespace DAL
{
    public class ClsGy_QCCheckProject_View : ClsGy_Base_View
    {
        #region 构造函数

        /// <summary>
        /// GetInfo replaces this with a new instance on each successful lookup. After a lookup that
        /// returns false it still holds the previous record, so callers should check the bool
        /// result before reading it.
        /// </summary>
        public Model.ClsGy_QCCheckProjectMain omodel = new Model.ClsGy_QCCheckProjectMain();
        private ClsCN oCn = new ClsCN();
        public ClsGy_QCCheckProject_View()
        {
            ViewNameForWeb = "h_v_Gy_QCCheckProject_ForWeb";
            MvarReportTitle = "检验方案";
            MvarItemKey = "Gy_QCCheckProjectMain";
            // The drop-down query is kept as separate select, where and order parts, and its where
            // part admits only HStopflag=0 rows. SQLName has no such filter and orders by HinterID
            // instead of HBillNo.
            SQLName = "Select HinterID HItemID,HBillNo 检验方案代码,HName 方案名称 from Gy_QCCheckProjectMain     Order by HinterID ";
            SQLNameForDown = " Select top 30 HInterID HItemID,HBillNo 检验方案代码,HName 方案名称 from Gy_QCCheckProjectMain ";
            SQLOrderForDown = "  Order by HBillNo ";
            SQLWhereForDown = "  where HStopflag=0  ";
        }


        #endregion

        #region 释放资源
        public void Dispose()
        {
            GC.SuppressFinalize(this); //通知垃圾回收器（GC）不要对该对象调用Finalize方法--推荐的实现IDisposable接口的方式
        }
        #endregion

        #region 基类的方法重写，不同的就重写override

        public override bool GetInfoByID(Int64 sItemID)
        {
            try
            {
                DataSet DS;
                // The id is written inside quotes: 42 gives "...Where HinterID='42'".
                // ClsPub.sExeReturnInfo is passed by reference to the query call.
                DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HinterID='" + sItemID.ToString() + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return GetInfo(DS); //执行基类方法，实体对象转换
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                DataSet DS;

                // A null number is treated as empty, and each single quote is doubled. For
                // example, O'K becomes O''K and stays inside one SQL string literal.
                DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HBillNo='" + (sNumber ?? "").Replace("'", "''") + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return GetInfo(DS);
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        public override Boolean GetInfo(DataSet DS)
        {
            // The model is recreated before any column is read, so no field of an earlier record
            // survives into this one.
            omodel = new ClsGy_QCCheckProjectMain();
            try
            {
                // Only row 0 of the first table is read. A missing column makes the row indexer
                // throw, a DBNull HInterID makes Convert.ToInt64 throw, and either exception is
                // passed on.
                omodel.HInterID = Convert.ToInt64(DS.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = DS.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HName = DS.Tables[0].Rows[0]["HName"].ToString().Trim();
                return true;
            }
            catch (Exception E)
            {
                throw E;
            }
        }
        #endregion
    }
}

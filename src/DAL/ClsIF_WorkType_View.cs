/*
 * Loads one record from the h_v_IF_WorkType view into omodel, found by HItemID or HNumber,
 * including its hierarchy fields HParentID, HLevel and HEndFlag. The lookups build a Select *
 * query on the view held in MvarItemKey and return false if no row matches. Otherwise they
 * delegate to GetInfo, which fills a new model from row 0. Unlike the other list queries, SQLName
 * filters on HStopflag=0 itself and orders by HItemID, while the drop-down parts order by HNumber.
 */
using System;
using Pub_Class;
using System.Data;
using SQLHelper;
using Model;
using DBUtility;


namespace DAL
{
    public class ClsIF_WorkType_View : ClsGy_Base_View
    {
        #region 构造函数

        /// <summary>
        /// This holds the last record GetInfo produced. A lookup that finds nothing leaves it
        /// unchanged.
        /// </summary>
        public Model.ClsGy_WorkType_Model omodel = new Model.ClsGy_WorkType_Model();
        private ClsCN oCn = new ClsCN();
        public ClsIF_WorkType_View()
        {
            MvarReportTitle = "生产类型设置";
            MvarItemKey = "h_v_IF_WorkType";
            // The filter here means SQLName never lists rows whose HStopflag is not 0.
            SQLName = "Select HItemID,HNumber 生产类型代码,HName 生产类型 from h_v_IF_WorkType where HStopflag=0 Order by HItemID ";
            SQLList = "Select * from " + MvarItemKey + " ";
            SQLNameForDown = " Select top 30 HItemID,HNumber 生产类型代码,HName 生产类型 from h_v_IF_WorkType ";
            SQLOrderForDown = "  Order by HNumber ";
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
                // The numeric id is placed in quotes, for example "HItemID='15'".
                // ClsPub.sExeReturnInfo is handed to the query call by reference.
                DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID.ToString() + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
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
                // Null is read as an empty number, and every quote is doubled: X'Y is sent as
                // 'X''Y'.
                DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + (sNumber ?? "").Replace("'", "''") + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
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
            try
            {
                // A new model each call keeps values from an earlier record out of the result.
                omodel = new ClsGy_WorkType_Model();
                // Any missing column makes the row indexer throw. HItemID must also convert to
                // Int64, while every column after HName goes through a ClsPub helper instead of a
                // direct conversion.
                omodel.HItemID = Convert.ToInt64(DS.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = DS.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                omodel.HName = DS.Tables[0].Rows[0]["HName"].ToString().Trim();
                omodel.HShortNumber = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HShortNumber"]);
                omodel.HParentID = ClsPub.isLong(DS.Tables[0].Rows[0]["HParentID"]);
                omodel.HLevel = ClsPub.isLong(DS.Tables[0].Rows[0]["HLevel"]);
                omodel.HEndFlag = ClsPub.isBool(DS.Tables[0].Rows[0]["HEndFlag"]);
                omodel.HStopflag = ClsPub.isBool(DS.Tables[0].Rows[0]["HStopflag"]);
                omodel.HRemark = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HRemark"]);
                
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

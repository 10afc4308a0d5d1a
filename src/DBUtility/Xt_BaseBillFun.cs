/*
 * Checks a bill date against the current stock period before saving. Fun_AllowYearPeriod takes the
 * year and calendar month from the date, gets the current year and period from procedure
 * h_p_IFK3_GetCurrentPeriod, and rejects earlier periods with a message in sReturn.
 */
using System;
using System.Data;
using Pub_Class;

namespace DBUtility
{
    /// <summary>
    /// 单据公用函数
    /// </summary>
    public static class Xt_BaseBillFun
    {
        /// <summary>
        /// 由单据日期得到会计年度与期间（自然月）；早于K3当前库存期间（系统选项 IC：CurrentYear、CurrentPeriod）的不允许，K3未设当前期间时不比较
        /// </summary>
        public static bool Fun_AllowYearPeriod(DateTime HDate, ref int iYear, ref int iPeriod, ref string sReturn)
        {
            // iYear and iPeriod are set before the database call, so they are filled even when the
            // query then fails.
            iYear = HDate.Year;
            iPeriod = HDate.Month;
            SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
            try
            {
                DataSet ds = oCn.RunProcReturn("exec h_p_IFK3_GetCurrentPeriod", "h_p_IFK3_GetCurrentPeriod");
                long lCurYear = ClsPub.isLong(ds.Tables[0].Rows[0]["HYear"]);
                long lCurPeriod = ClsPub.isLong(ds.Tables[0].Rows[0]["HPeriod"]);
                // A zero year or period means no current period is set, so any date is allowed.
                if (lCurYear == 0 || lCurPeriod == 0)
                {
                    return true;
                }
                // Encoding each period as year*100+period makes it sort correctly: (Y-1)*100+12 is
                // less than Y*100+1.
                if (iYear * 100 + iPeriod < lCurYear * 100 + lCurPeriod)
                {
                    sReturn = "单据日期所在期间（" + iYear.ToString() + "年" + iPeriod.ToString() + "期）早于K3当前期间（" + lCurYear.ToString() + "年" + lCurPeriod.ToString() + "期），不允许保存！";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                // sReturn gets the message before the exception is rethrown, so the caller has
                // both; an empty result table also lands here, through Rows[0].
                throw (ex);
            }
            finally
            {
                // Runs on every path, including the early returns, so the connection is always
                // released.
                oCn.CnDispose();
            }
        }
    }
}

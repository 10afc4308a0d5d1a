using System;

namespace DBUtility
{
    /// <summary>
    /// 单据公用函数
    /// </summary>
    public static class Xt_BaseBillFun
    {
        /// <summary>
        /// 由单据日期得到会计年度与期间
        /// </summary>
        public static bool Fun_AllowYearPeriod(DateTime HDate, ref int iYear, ref int iPeriod, ref string sReturn)
        {
            iYear = HDate.Year;
            iPeriod = HDate.Month;
            return true;
        }
    }
}

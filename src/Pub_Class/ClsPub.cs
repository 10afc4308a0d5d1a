/*
 * Static helpers for the whole program, plus shared state that the calling program sets after
 * login (CurUserName, HOrgID). Most helpers turn loose values such as database cells or text into
 * typed values, giving 0, "", false or DateTime.MinValue instead of throwing. The database helpers
 * each create their own ClsCN and dispose it in a finally block, so a failed query still releases
 * it.
 */
using System;
using System.Data;
using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace Pub_Class
{
    /// <summary>
    /// 公用函数：类型转换、当前用户、服务器日期、单据内码、权限
    /// </summary>
    public static class ClsPub
    {
        #region 公用变量

        public enum Enum_OKTag
        {
            OK,
            Cancel
        }

        //执行结果信息
        public static string sExeReturnInfo = "";

        //当前用户与组织（调用程序登录后设置）
        public static string CurUserName = "";

        public static long HOrgID = 0;

        public static string ComputerName
        {
            get { return Environment.MachineName; }
        }

        /// <summary>
        /// Returns the first IPv4 address found for the host name; gives an empty string when there
        /// is none or the lookup throws.
        /// </summary>
        public static string IPAddress
        {
            get
            {
                try
                {
                    foreach (IPAddress oAddress in Dns.GetHostAddresses(Dns.GetHostName()))
                    {
                        if (oAddress.AddressFamily == AddressFamily.InterNetwork)
                        {
                            return oAddress.ToString();
                        }
                    }
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        #endregion

        #region 类型转换（空值与无法转换的值返回0、空串、false或空日期）

        /// <summary>
        /// Every converter checks this first: null, DBNull and whitespace-only text all count as
        /// empty, so "  " becomes 0, "", false or MinValue.
        /// </summary>
        private static bool IsEmpty(object oValue)
        {
            return oValue == null || oValue is DBNull || oValue.ToString().Trim() == "";
        }

        public static string isStrNull(object oValue)
        {
            return IsEmpty(oValue) ? "" : oValue.ToString().Trim();
        }

        public static double isDoule(object oValue)
        {
            double dValue;
            if (IsEmpty(oValue))
            {
                return 0;
            }
            if (oValue is IConvertible && !(oValue is string))
            {
                try
                {
                    return Convert.ToDouble(oValue);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            return double.TryParse(oValue.ToString().Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out dValue)
                || double.TryParse(oValue.ToString().Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out dValue) ? dValue : 0;
        }

        public static float isSingle(object oValue)
        {
            return (float)isDoule(oValue);
        }

        /// <summary>
        /// Only long and int are converted exactly; everything else is read as a double and rounded
        /// half-to-even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public static long isLong(object oValue)
        {
            if (oValue is long || oValue is int)
            {
                return Convert.ToInt64(oValue);
            }
            return (long)Math.Round(isDoule(oValue));
        }

        public static int isInt(object oValue)
        {
            return (int)isLong(oValue);
        }

        /// <summary>
        /// "true"/"FALSE" parse in any letter case; other values count as true when their number is
        /// nonzero, so "2" is true and "abc" is false.
        /// </summary>
        public static bool isBool(object oValue)
        {
            bool bValue;
            if (IsEmpty(oValue))
            {
                return false;
            }
            if (bool.TryParse(oValue.ToString().Trim(), out bValue))
            {
                return bValue;
            }
            return isDoule(oValue) != 0;
        }

        /// <summary>
        /// A DateTime is returned before the empty check; text is tried in the current culture,
        /// then the invariant one. On failure the method returns DateTime.MinValue, the same value
        /// an empty input gives.
        /// </summary>
        public static DateTime isDate(object oValue)
        {
            DateTime dValue;
            if (oValue is DateTime)
            {
                return (DateTime)oValue;
            }
            if (IsEmpty(oValue))
            {
                return DateTime.MinValue;
            }
            return DateTime.TryParse(oValue.ToString().Trim(), out dValue)
                || DateTime.TryParse(oValue.ToString().Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dValue) ? dValue : DateTime.MinValue;
        }

        public static string BoolToString(bool bValue)
        {
            return bValue ? "1" : "0";
        }

        #endregion

        #region 数据库函数

        /// <summary>
        /// 服务器日期文本：-1 日期和时间，其它 只取日期
        /// </summary>
        public static string GetServerDate(int iType = -1)
        {
            SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
            try
            {
                // Style 120 formats as yyyy-mm-dd hh:mi:ss; varchar(19) keeps all of it, and
                // varchar(10) cuts it to the date part for any iType other than -1.
                DataSet ds = oCn.RunProcReturn("select convert(varchar(" + (iType == -1 ? "19" : "10") + "),getdate(),120) HDate", "HDate");
                return isStrNull(ds.Tables[0].Rows[0][0]);
            }
            finally
            {
                oCn.CnDispose();
            }
        }

        /// <summary>
        /// 取单据类型的下一个内码
        /// </summary>
        public static long CreateBillID(string sBillType, ref string sReturn)
        {
            SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
            try
            {
                // The ID procedure runs inside its own transaction, committed before its first
                // cell is read as the new ID.
                oCn.BeginTran();
                // Doubling single quotes keeps the bill type inside the string literal, and a null
                // type is sent as an empty string.
                DataSet ds = oCn.RunProcReturn("exec h_p_Xt_CreateBillID '" + (sBillType ?? "").Replace("'", "''") + "'", "h_p_Xt_CreateBillID");
                oCn.Commit();
                return isLong(ds.Tables[0].Rows[0][0]);
            }
            catch (Exception e)
            {
                // On failure the method rolls back and fills sReturn, then rethrows, so the caller
                // gets both the message text and the exception.
                oCn.RollBack();
                sReturn = "获取单据内码失败！" + e.Message;
                throw;
            }
            finally
            {
                oCn.CnDispose();
            }
        }

        /// <summary>
        /// 用户是否拥有该权限（权限表 Xt_UserRight）
        /// </summary>
        public static bool Security_Log(string sRightName, int iType, bool bShowMessage, string sUserName)
        {
            SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
            try
            {
                DataSet ds = oCn.RunProcReturn("select HRightName from Xt_UserRight where HUserName='" + (sUserName ?? "").Replace("'", "''") + "' and HRightName='" + (sRightName ?? "").Replace("'", "''") + "'", "Xt_UserRight");
                // The right is granted when Xt_UserRight holds at least one row for this user name
                // and right name; null names are matched as empty strings.
                return ds.Tables[0].Rows.Count > 0;
            }
            finally
            {
                oCn.CnDispose();
            }
        }

        #endregion
    }
}

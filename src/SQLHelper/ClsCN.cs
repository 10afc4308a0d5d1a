/*
 * Database connection class that passes the name "SQLHelper.ClsCN" to the ClsSqlHelper base
 * constructor.
 */
using System;

namespace SQLHelper
{
    /// <summary>
    /// 系统数据库连接（配置文件中的连接串 SQLHelper.ClsCN）
    /// </summary>
    public class ClsCN : Pub_Class.ClsSqlHelper
    {
        public ClsCN()
            : base("SQLHelper.ClsCN")
        {
        }
    }
}

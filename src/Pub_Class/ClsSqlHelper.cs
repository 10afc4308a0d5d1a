/*
 * Runs SQL on the connectionStrings entry named at construction, taking both the provider and the
 * connection string from it. The connection is opened lazily by the first command and reused by
 * later ones. The single transaction field, set by BeginTran, is attached to each command created
 * while it is set. The usual order is BeginTran, RunProc calls, then Commit (or RollBack on an
 * exception), and CnDispose last.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace Pub_Class
{
    /// <summary>
    /// 数据库访问：提供程序与连接串取自调用程序的配置文件（connectionStrings）
    /// </summary>
    public class ClsSqlHelper
    {
        #region 构造函数

        /// <summary>
        /// A missing entry is only reported at the first GetConnection, not here.
        /// </summary>
        private readonly string sConfigName;
        /// <summary>
        /// Set together with the connection in GetConnection. RunProcReturn uses it to create the
        /// data adapter.
        /// </summary>
        private DbProviderFactory oFactory;
        private DbConnection oConnection;
        private DbTransaction oTransaction;

        public ClsSqlHelper(string sConfigName)
        {
            this.sConfigName = sConfigName;
        }

        /// <summary>
        /// Exceptions are swallowed because an exception escaping a finalizer ends the process.
        /// </summary>
        ~ClsSqlHelper()
        {
            //放弃的事务不能一直占着连接
            try
            {
                CnDispose();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 连接与事务

        //首次使用时才打开连接
        private DbConnection GetConnection()
        {
            // Null at first and after CnDispose, so the connection is rebuilt from the
            // configuration. After CnClose the object is kept and only reopened below.
            if (oConnection == null)
            {
                ConnectionStringSettings oSetting = ConfigurationManager.ConnectionStrings[sConfigName];
                if (oSetting == null)
                {
                    throw new ConfigurationErrorsException("配置文件中没有连接串：" + sConfigName);
                }
                oFactory = DbProviderFactories.GetFactory(oSetting.ProviderName);
                oConnection = oFactory.CreateConnection();
                oConnection.ConnectionString = oSetting.ConnectionString;
            }
            if (oConnection.State != ConnectionState.Open)
            {
                oConnection.Open();
            }
            return oConnection;
        }

        private DbCommand CreateCommand(string sSQL, object oParams)
        {
            DbCommand oCommand = GetConnection().CreateCommand();
            oCommand.CommandText = sSQL;
            // 0 asks the provider for no time limit on the statement.
            oCommand.CommandTimeout = 0;
            // Null unless BeginTran has run, in which case the command runs outside any
            // transaction.
            oCommand.Transaction = oTransaction;
            AddParameters(oCommand, oParams);
            return oCommand;
        }

        //参数：oParams的公共字段、属性按名称绑定为语句中的@名称（null按空串）
        private static void AddParameters(DbCommand oCommand, object oParams)
        {
            if (oParams == null)
            {
                return;
            }
            foreach (MemberInfo oMember in oParams.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                if (oCommand.CommandText.IndexOf("@" + oMember.Name, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    continue;
                }
                object oValue;
                if (oMember is FieldInfo)
                {
                    oValue = ((FieldInfo)oMember).GetValue(oParams);
                }
                else if (oMember is PropertyInfo)
                {
                    oValue = ((PropertyInfo)oMember).GetValue(oParams, null);
                }
                else
                {
                    // Other public members, such as methods, are never bound.
                    continue;
                }
                DbParameter oParameter = oCommand.CreateParameter();
                oParameter.ParameterName = "@" + oMember.Name;
                oParameter.Value = oValue ?? "";
                oCommand.Parameters.Add(oParameter);
            }
        }

        public void BeginTran()
        {
            oTransaction = GetConnection().BeginTransaction();
        }

        public void Commit()
        {
            if (oTransaction != null)
            {
                oTransaction.Commit();
                // Cleared so that later commands run without a transaction and a repeated Commit
                // does nothing.
                oTransaction = null;
            }
        }

        public void RollBack()
        {
            if (oTransaction != null)
            {
                // The field is cleared before Rollback, so even if Rollback throws, the helper no
                // longer refers to the ended transaction.
                DbTransaction oTran = oTransaction;
                oTransaction = null;
                oTran.Rollback();
            }
        }

        public void CnClose()
        {
            if (oConnection != null)
            {
                // Closing the connection ends its transaction, so the reference is dropped. The
                // connection object stays and GetConnection reopens it.
                oTransaction = null;
                oConnection.Close();
            }
        }

        public void CnDispose()
        {
            if (oConnection != null)
            {
                oTransaction = null;
                oConnection.Dispose();
                // Set to null so the next command builds a fresh connection.
                oConnection = null;
            }
        }

        #endregion

        #region 执行语句

        /// <summary>
        /// 执行语句，出错时抛出异常（调用者回滚）；语句中的@名称取自oParams
        /// </summary>
        public bool RunProc(string sSQL, object oParams = null)
        {
            // Returns true on success. Failures surface only as exceptions, and the affected-row
            // count is discarded.
            using (DbCommand oCommand = CreateCommand(sSQL, oParams))
            {
                oCommand.ExecuteNonQuery();
            }
            return true;
        }

        public bool RunProc(string sSQL, ref string sReturn, object oParams = null)
        {
            try
            {
                return RunProc(sSQL, oParams);
            }
            catch (Exception e)
            {
                // The message is recorded and the exception rethrown, so the caller must still
                // catch it and roll back.
                sReturn = e.Message;
                throw;
            }
        }

        /// <summary>
        /// 返回数据集（每个结果集一张表），出错时抛出异常
        /// </summary>
        public DataSet RunProcReturn(string sSQL, string sTableName, object oParams = null)
        {
            // CreateCommand runs first and opens the connection, so oFactory is set before the
            // adapter is created. Fill names extra result sets sTableName1, sTableName2 and so on.
            using (DbCommand oCommand = CreateCommand(sSQL, oParams))
            using (DbDataAdapter oAdapter = oFactory.CreateDataAdapter())
            {
                DataSet ds = new DataSet();
                oAdapter.SelectCommand = oCommand;
                oAdapter.Fill(ds, sTableName);
                return ds;
            }
        }

        /// <summary>
        /// 返回数据集，出错时错误信息写入sReturn并返回null
        /// </summary>
        public DataSet RunProcReturn(string sSQL, string sTableName, ref string sReturn, object oParams = null)
        {
            try
            {
                return RunProcReturn(sSQL, sTableName, oParams);
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                // Errors become a null result here; any open transaction is left for the caller to
                // roll back.
                return null;
            }
        }

        #endregion
    }
}

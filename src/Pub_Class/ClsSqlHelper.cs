using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Pub_Class
{
    /// <summary>
    /// 数据库访问：提供程序与连接串取自调用程序的配置文件（connectionStrings）
    /// </summary>
    public class ClsSqlHelper
    {
        #region 构造函数

        private readonly string sConfigName;
        private DbProviderFactory oFactory;
        private DbConnection oConnection;
        private DbTransaction oTransaction;

        public ClsSqlHelper(string sConfigName)
        {
            this.sConfigName = sConfigName;
        }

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

        private DbCommand CreateCommand(string sSQL)
        {
            DbCommand oCommand = GetConnection().CreateCommand();
            oCommand.CommandText = sSQL;
            oCommand.CommandTimeout = 0;
            oCommand.Transaction = oTransaction;
            return oCommand;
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
                oTransaction = null;
            }
        }

        public void RollBack()
        {
            if (oTransaction != null)
            {
                DbTransaction oTran = oTransaction;
                oTransaction = null;
                oTran.Rollback();
            }
        }

        public void CnClose()
        {
            if (oConnection != null)
            {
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
                oConnection = null;
            }
        }

        #endregion

        #region 执行语句

        /// <summary>
        /// 执行语句，出错时抛出异常（调用者回滚）
        /// </summary>
        public bool RunProc(string sSQL)
        {
            using (DbCommand oCommand = CreateCommand(sSQL))
            {
                oCommand.ExecuteNonQuery();
            }
            return true;
        }

        public bool RunProc(string sSQL, ref string sReturn)
        {
            try
            {
                return RunProc(sSQL);
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                throw;
            }
        }

        /// <summary>
        /// 返回数据集（每个结果集一张表），出错时抛出异常
        /// </summary>
        public DataSet RunProcReturn(string sSQL, string sTableName)
        {
            using (DbCommand oCommand = CreateCommand(sSQL))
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
        public DataSet RunProcReturn(string sSQL, string sTableName, ref string sReturn)
        {
            try
            {
                return RunProcReturn(sSQL, sTableName);
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                return null;
            }
        }

        #endregion
    }
}

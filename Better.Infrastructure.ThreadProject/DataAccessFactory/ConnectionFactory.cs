/*
 * Builds ADO.NET connections from named connection strings in the monitored config. It decrypts
 * the credential parts first, then picks the provider class from the entry's providerName. Each
 * property call reads ConfigMonitor.Config afresh, so a reloaded file affects the next connection
 * created. Returned connections are new and unopened; the caller opens and disposes them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using MySql.Data.MySqlClient;
namespace Better.Infrastructure.ThreadProject.DataAccessFactory
{
    /// <summary>
    /// 数据库联接工厂类
    /// </summary>
    public static class ConnectionFactory
    {
        /// <summary>
        /// 将配置文件的数据库连接字段进行解密
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        private static string DecryptConnectionString(string conn)
        {
            StringBuilder sb = new StringBuilder();
            string[] connArr = conn.Split(';');
            foreach (string strConn in connArr)
            {
                // A segment that contains UID or PWD anywhere, in any case, has the part after its
                // first '=' decrypted; all other segments are copied unchanged. For example,
                // 'Server=a;Uid=x;Pwd=y' becomes 'Server=a;Uid=' plus decrypted x, then ';Pwd='
                // plus decrypted y.
                if (!(strConn.ToUpper().IndexOf("UID")<0 && strConn.ToUpper().IndexOf("PWD")<0))
                {
                    // Splitting into at most two parts keeps any '=' inside the encrypted value
                    // within pair[1].
                    string[] pair = strConn.Split(new char[] { '=' }, 2);
                    sb.Append(pair[0]);
                    sb.Append("=");
                    sb.Append(Better.SecurityUtility.SecurityUtility.DecryptString(pair[1].Trim()));
                }
                else
                {
                    sb.Append(strConn);
                }
                sb.Append(";");
            }
            // Drops the separator added after the last segment; an empty input gives one empty
            // segment, so the result is an empty string.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        /// <summary>
        /// 取得ComprisePoint读库的数据库联接
        /// </summary>
        /// <returns></returns>
        public static IDbConnection CompriceReadConnection
        {
            get
            {
                // Each access creates a new connection object, so two reads return two separate
                // connections.
                return GetConnection("CompriceReadConnection");
            }
        }

        /// <summary>
        /// 取得ComprisePoint写库的数据库联接
        /// </summary>
        /// <returns></returns>
        public static IDbConnection CompriceWriteConnection
        {
            get
            {
                return GetConnection("CompriceWriteConnection");
            }
        }
        /// <summary>
        /// 取得不同类型的数据库连接
        /// </summary>
        /// <param name="connectionKey"></param>
        /// <returns></returns>
        private static IDbConnection GetConnection(string connectionKey)
        {

            IDbConnection result = null;
            ConnectionStringSettings connconfig = ConfigMonitor.Config.ConnectionStrings.ConnectionStrings[connectionKey];
            string connstr = DecryptConnectionString(connconfig.ConnectionString);
            string providerName = connconfig.ProviderName;
            // The comparison is exact and case-sensitive; any other or missing providerName falls
            // back to SqlConnection.
            if ("System.Data.SqlClient".Equals(providerName))
            {
                result = new SqlConnection(connstr);
            }
            else if ("MySql.Data.MySqlClient".Equals(providerName))
            {
                result = new MySqlConnection(connstr);
            }
            else
            {
                result = new SqlConnection(connstr);
            }
            return result;
        }
    }
}

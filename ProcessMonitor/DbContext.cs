/*
 * Entity Framework context that maps process start configurations, their window styles and users
 * to tables, with its connection aimed at a ProcessMonitor.db file in the application's base
 * directory.
 */
using ProcessMonitor.Model;
using System;

namespace ProcessMonitor
{
    /// <summary>
    /// 数据库上下文
    /// </summary>
    public class DbContext : System.Data.Entity.DbContext
    {
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        private const string connectionString = @"Data Source={0}ProcessMonitor.db;";
        /// <summary>
        /// 数据库上下文
        /// </summary>
        public DbContext() : base("ProcessMonitor")
        {
            // Replaces the connection string after the base constructor runs, so the database path
            // follows the install folder, e.g. base directory C:\App\ gives Data
            // Source=C:\App\ProcessMonitor.db;.
            this.Database.Connection.ConnectionString = string.Format(connectionString, AppDomain.CurrentDomain.BaseDirectory);
        }
        #region 实体模型
        /// <summary>
        /// 程序启动配置
        /// </summary>
        public System.Data.Entity.DbSet<ProcessStartInfo> ProcessStartInfos { get; set; }
        /// <summary>
        /// 程序启动配置窗体样式
        /// </summary>
        public System.Data.Entity.DbSet<ProcessWindowStyle> ProcessWindowStyles{get;set;}
        /// <summary>
        /// 用户表
        /// </summary>
        public System.Data.Entity.DbSet<User> Users{get;set;}
        #endregion
    }
}

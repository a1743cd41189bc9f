/*
 * Gives each test a fresh copy of the shipped database in the output directory and a logged-out
 * static LoginViewModel, since xUnit builds a new test instance for each test.
 */
using System;
using System.IO;
using ProcessMonitor.ViewModels;

namespace ProcessMonitor.Tests
{
    /// <summary>
    /// 每个测试从随程序发布的数据库的新副本开始，且未登录
    /// </summary>
    public abstract class DatabaseTest
    {
        protected DatabaseTest()
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(baseDirectory, "shipped", "ProcessMonitor.db"), baseDirectory + "ProcessMonitor.db", true);
            LoginViewModel.LoginOut();
        }
    }
}

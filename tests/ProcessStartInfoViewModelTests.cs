/*
 * Tests ProcessStartInfoViewModel with real processes. Each test gets its own temp folder holding
 * a copy of /bin/sleep, so it runs only where that file exists. Rows are added through the same
 * AddNew, NewProcessStartInfo and Save path the window uses, with argument 60 so sleep keeps
 * running. Dispose kills every process whose executable lies in the folder and then deletes the
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ProcessMonitor.ViewModels;
using Xunit;

namespace ProcessMonitor.Tests
{
    /// <summary>
    /// 被监控的程序是临时目录里 sleep 的副本，测试结束时按进程ID结束它启动的进程
    /// </summary>
    public class ProcessStartInfoViewModelTests : DatabaseTest, IDisposable
    {
        /// <summary>
        /// Format "N" gives 32 hex digits with no hyphens. Because the folder is unique per test,
        /// StartedProcesses matches only this test's processes.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly ProcessStartInfoViewModel viewModel = new ProcessStartInfoViewModel();

        public ProcessStartInfoViewModelTests()
        {
            Directory.CreateDirectory(folder);
            // Only "sleep" is copied, so rows named "disabled" or "missing" point at files that do
            // not exist.
            File.Copy("/bin/sleep", Path.Combine(folder, "sleep"));
        }

        public void Dispose()
        {
            // Killing first keeps any started process from outliving the test.
            foreach (var process in StartedProcesses())
                process.Kill();
            Directory.Delete(folder, true);
        }

        private Process[] StartedProcesses()
        {
            return Process.GetProcesses().Where(p =>
            {
                try
                {
                    // MainModule can throw for processes of other users or ones that have exited;
                    // those are counted as not started here.
                    return p.MainModule.FileName.StartsWith(folder);
                }
                catch
                {
                    return false;
                }
            }).ToArray();
        }

        /// <summary>
        /// Returns the row that Save put into ProcessStartInfos, found by ProcessNO, so later
        /// asserts can watch that same object change.
        /// </summary>
        private Models.ProcessStartInfo Add(string processNO, long windowStyleID, bool isEnabled, string processName = "sleep")
        {
            viewModel.AddNew = true;
            var info = viewModel.NewProcessStartInfo;
            info.ProcessNO = processNO;
            info.ProcessName = processName;
            info.ProcessPath = folder;
            info.ProcessFullPath = Path.Combine(folder, processName);
            info.Arguments = "60";
            info.WindowStyleID = windowStyleID;
            info.IsEnabled = isEnabled;
            viewModel.Save();
            return viewModel.ProcessStartInfos.Single(p => p.ProcessNO == processNO);
        }

        private static void WaitForStatus(Models.ProcessStartInfo info, string status)
        {
            // Polls at most 50 times at 100 ms, about 5 seconds, before the final assert reports
            // the status.
            for (int i = 0; i < 50 && info.ProcessStatus != status; i++)
                Thread.Sleep(100);
            Assert.Equal(status, info.ProcessStatus);
        }

        [Fact]
        public void ListsWindowStylesInOrderOfNumber()
        {
            // Window style IDs 1 to 4 map to these descriptions in order; the later tests rely on
            // 1 giving 正常, 3 giving 最小化 and 4 giving 最大化.
            Assert.Equal(new[] { "正常", "隐藏", "最小化", "最大化" }, viewModel.ProcessWindowStyles.Select(s => s.ProcessWindowStyleDescription));
        }

        [Fact]
        public void AddNewSavesProgramsListedInOrderOfNumberWithStyleDescription()
        {
            // The rows are added out of order, so the new view model's Query proves that stored
            // rows are sorted by ProcessNO and joined to their style description.
            Add("2", 4, true);
            Add("1", 1, false);

            var query = new ProcessStartInfoViewModel();
            query.Query();
            Assert.Equal(new[] { "1", "2" }, query.ProcessStartInfos.Select(p => p.ProcessNO));
            Assert.Equal(new[] { "正常", "最大化" }, query.ProcessStartInfos.Select(p => p.WindowStyle));
            Assert.Equal(new bool?[] { false, true }, query.ProcessStartInfos.Select(p => p.IsEnabled));
        }

        [Fact]
        public void EditCopiesSelectedProgramAndSavesItBack()
        {
            var row = Add("1", 1, true);
            viewModel.SelectedProcessStartInfo = row;
            // Setting AddNew to false after selecting a row makes NewProcessStartInfo a separate
            // copy with the same ProcessID, so edits do not touch the row until Save.
            viewModel.AddNew = false;
            Assert.NotSame(row, viewModel.NewProcessStartInfo);
            Assert.Equal(row.ProcessID, viewModel.NewProcessStartInfo.ProcessID);
            Assert.Equal(folder, viewModel.NewProcessStartInfo.ProcessPath);

            viewModel.NewProcessStartInfo.ProcessDescription = "测试";
            viewModel.NewProcessStartInfo.WindowStyleID = 3;
            viewModel.Save();
            // Save copies the edited values back into the listed row as well as into the database.
            Assert.Equal("测试", row.ProcessDescription);

            var query = new ProcessStartInfoViewModel();
            query.Query();
            var saved = query.ProcessStartInfos.Single();
            Assert.Equal("测试", saved.ProcessDescription);
            Assert.Equal("最小化", saved.WindowStyle);
        }

        [Fact]
        public void DeleteRemovesSelectedProgram()
        {
            Add("1", 1, true);
            viewModel.SelectedProcessStartInfo = Add("2", 1, true);
            viewModel.Delete();
            // Delete removes SelectedProcessStartInfo, here row 2, from the list.
            Assert.Equal("1", viewModel.ProcessStartInfos.Single().ProcessNO);
        }

        [Fact]
        public void MonitorStartsEnabledProgramsOnce()
        {
            // Style 2 is the hidden style, so no windows appear while the test runs.
            Add("1", 2, true);
            Add("2", 2, false, "disabled");
            Add("3", 2, true, "missing");

            viewModel.ProcessMonitor();
            // The second pass finds sleep already running and does not start it again. A disabled
            // row is never tried and shows 未监控; an enabled row whose file is missing shows 启动失败.
            viewModel.ProcessMonitor();
            Assert.Equal(new[] { "已运行", "未监控", "启动失败" }, viewModel.ProcessStartInfos.Select(p => p.ProcessStatus));
            Assert.Single(StartedProcesses());
        }

        [Fact]
        public void StartStopAndRestartSelectedProgram()
        {
            var row = viewModel.SelectedProcessStartInfo = Add("1", 2, true);
            viewModel.Start();
            WaitForStatus(row, "已运行");
            Assert.Single(StartedProcesses());
            // A second Start while the program is running throws.
            var error = Assert.Throws<Exception>(() => viewModel.Start());
            Assert.Equal("此进程已经运行！", error.Message);

            viewModel.Stop();
            // Stop sets the status at once with no polling, and the following monitor pass does
            // not restart a stopped program even though it is enabled.
            Assert.Equal("已停止", row.ProcessStatus);
            viewModel.ProcessMonitor();
            Assert.Equal("已停止", row.ProcessStatus);
            Assert.Empty(StartedProcesses());

            // ReStart starts it again, and the status comes back to 已运行 within the polling window.
            viewModel.ReStart();
            WaitForStatus(row, "已运行");
            Assert.Single(StartedProcesses());
        }
    }
}

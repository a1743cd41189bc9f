/*
 * Drives the process list screen: it loads configured programs from the database and keeps them
 * running. It also starts, stops and restarts the selected program on request, and saves, edits or
 * deletes its settings. ProcessMonitor is a periodic pass that relaunches enabled programs that
 * are not running. It skips IDs in stopedProcess, which Stop fills and StartThread empties, so a
 * program the user stopped stays down. myLock keeps monitoring passes, list reloads, manual
 * start/stop and saving edits from overlapping. Manual starts run on a new thread that waits for
 * the lock.
 */
using HelperLibrary;
using ProcessMonitor.Model;
using ProcessMonitor.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace ProcessMonitor.ViewModels
{
    public class ProcessStartInfoViewModel : NotifyPropertyChanged
    {
        private bool _addNew;
        private List<ProcessMonitor.Model.ProcessWindowStyle> _processWindowStyles;
        private bool _isLogin;
        /// <summary>
        /// Monitor locks are re-entrant, which lets ReStart call Stop while it already holds this
        /// lock.
        /// </summary>
        private object myLock = new object();
        /// <summary>
        /// IDs the user stopped by hand; the monitor reports them as stopped instead of relaunching
        /// them.
        /// </summary>
        private List<long> stopedProcess = new List<long>();
        /// <summary>
        /// Replaced as a whole by Query; it is null until Query has run once.
        /// </summary>
        public List<ProcessMonitor.Models.ProcessStartInfo> ProcessStartInfos { get; set; }
        public ProcessMonitor.Models.ProcessStartInfo SelectedProcessStartInfo { get; set; }
        /// <summary>
        /// Edit buffer for the form: Save writes from it, and Selected is only updated after a
        /// successful edit save.
        /// </summary>
        public ProcessMonitor.Models.ProcessStartInfo NewProcessStartInfo { get; set; }
        /// <summary>
        /// Setting this always replaces the edit buffer: true gives a blank item for adding, false
        /// gives a copy of the selected item for editing.
        /// </summary>
        public bool AddNew
        {
            get
            {
                return _addNew;
            }
            set
            {
                _addNew = value;
                NewProcessStartInfo = new ProcessMonitor.Models.ProcessStartInfo();
                if (!_addNew)
                    NewProcessStartInfo.Clone(SelectedProcessStartInfo);
            }
        }
        /// <summary>
        /// 进程窗体样式
        /// </summary>
        public List<ProcessMonitor.Model.ProcessWindowStyle> ProcessWindowStyles
        {
            get
            {
                // Loaded once on first read, ordered by ProcessWindowStyleNO, and then cached for
                // the life of this view model.
                if (_processWindowStyles == null)
                {
                    using (DbContext context = new DbContext())
                    {
                        _processWindowStyles = context.ProcessWindowStyles.OrderBy(style => style.ProcessWindowStyleNO).ToList();
                    }
                }
                return _processWindowStyles;
            }
        }
        public bool IsLogin
        {
            get
            {
                return _isLogin;
            }
            set
            {
                if (_isLogin != value)
                {
                    _isLogin = value;
                    OnPropertyChanged("IsLogin");
                }
            }
        }
        /// <summary>
        /// Builds fresh items ordered by ProcessNO, so every ProcessStatus is null until the next
        /// monitoring pass fills it in.
        /// </summary>
        public void Query()
        {
            lock (myLock)
            {
                using (DbContext context = new DbContext())
                {
                    ProcessStartInfos = context.ProcessStartInfos.Select(ps => new ProcessMonitor.Models.ProcessStartInfo
                    {
                        ProcessID = ps.ProcessID,
                        ProcessNO = ps.ProcessNO,
                        ProcessPath = ps.ProcessPath,
                        ProcessName = ps.ProcessName,
                        ProcessFullPath = ps.ProcessFullPath,
                        Arguments = ps.Arguments,
                        ProcessDescription = ps.ProcessDescription,
                        WindowStyleID = ps.WindowStyle,
                        WindowStyle = ps.ProcessWindowStyle.ProcessWindowStyleDescription,
                        IsEnabled = ps.IsEnabled
                    }).OrderBy(p => p.ProcessNO).ToList();
                }
            }
            // Raised after the lock is released.
            OnPropertyChanged("ProcessStartInfos");
        }
        /// <summary>
        /// 进程监控
        /// </summary>
        public void ProcessMonitor()
        {
            // One monitoring pass over all items. Any exception outside a single launch ends the
            // pass silently, including the one thrown when Query has not yet run and the list is
            // null.
            try
            {
                lock (myLock)
                {
                    foreach (var item in ProcessStartInfos)
                    {
                        // Manually stopped items are labelled and skipped before the running
                        // check, so they are never restarted here.
                        if (stopedProcess.Contains(item.ProcessID))
                        {
                            item.ProcessStatus = "已停止";
                            continue;
                        }
                        if (ProcessHelper.IsRunning(item.ProcessFullPath))
                            item.ProcessStatus = "已运行";
                        else
                        {
                            // Only not-running items reach this point; enabled ones are launched,
                            // disabled ones are just labelled.
                            if (ConvertHelper.ToBool(item.IsEnabled))
                            {
                                try
                                {
                                    Start(item);
                                    item.ProcessStatus = "正在启动...";
                                    // "已运行" is set after a fixed 123 ms pause once Process.Start
                                    // returns, without checking the program again.
                                    Thread.Sleep(123);
                                    item.ProcessStatus = "已运行";
                                }
                                catch
                                {
                                    item.ProcessStatus = "启动失败";
                                }
                            }
                            else
                                item.ProcessStatus = "未监控";
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Shared by the monitor and StartThread; any exception, such as a bad directory or file,
        /// propagates so callers can set "启动失败".
        /// </summary>
        private static void Start(ProcessMonitor.Models.ProcessStartInfo item)
        {
            if (item == null)
                return;
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.FileName = item.ProcessName;
            startInfo.Arguments = item.Arguments;
            startInfo.WindowStyle = GetWindowStyle(item.WindowStyle);
            // Changes the current directory of this whole application, and it stays changed after
            // the launch.
            Directory.SetCurrentDirectory(item.ProcessPath);
            Process.Start(startInfo);
        }
        public void Start()
        {
            if (SelectedProcessStartInfo == null)
                return;
            // Exact status strings are compared; "已停止", "启动失败", "未监控" and null all allow a start.
            if (SelectedProcessStartInfo.ProcessStatus == "已运行" || SelectedProcessStartInfo.ProcessStatus == "正在启动...")
                throw new Exception("此进程已经运行！");
            // The thread blocks on myLock until any monitoring pass or ReStart in progress has
            // finished.
            Thread thread = new Thread(StartThread);
            thread.Start();
        }

        /// <summary>
        /// Reads SelectedProcessStartInfo when the thread runs, not when Start was called, so a
        /// selection change in between starts the newly selected item.
        /// </summary>
        private void StartThread()
        {
            lock (myLock)
            {
                try
                {
                    SelectedProcessStartInfo.ProcessStatus = "正在启动...";
                    Start(SelectedProcessStartInfo);
                    // Clearing the stopped mark lets later monitoring passes restart this program
                    // again.
                    stopedProcess.RemoveAll(p => p == SelectedProcessStartInfo.ProcessID);
                    Thread.Sleep(123);
                    SelectedProcessStartInfo.ProcessStatus = "已运行";
                }
                catch
                {
                    SelectedProcessStartInfo.ProcessStatus = "启动失败";
                }
            }
        }
        public void Stop()
        {
            lock (myLock)
            {
                // Stopping only works from the exact "已运行" status.
                if (SelectedProcessStartInfo == null || SelectedProcessStartInfo.ProcessStatus != "已运行")
                    return;
                var process = Process.GetProcesses();
                foreach (var item in process)
                {
                    try
                    {
                        // Case-insensitive path match; reading MainModule can throw for some
                        // processes, and the empty catch skips them and keeps searching.
                        if (item.MainModule.FileName.ToLower().Equals(SelectedProcessStartInfo.ProcessFullPath.ToLower()))
                        {
                            item.Kill();
                            SelectedProcessStartInfo.ProcessStatus = "已停止";
                            if (!stopedProcess.Contains(SelectedProcessStartInfo.ProcessID))
                            {
                                stopedProcess.Add(SelectedProcessStartInfo.ProcessID);
                            }
                            // Only the first matching process is killed; further instances of the
                            // same executable keep running.
                            break;
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Stop runs immediately under the held lock; the start thread cannot take the lock until
        /// this method returns, after the 123 ms sleep, so the relaunch happens afterwards.
        /// </summary>
        public void ReStart()
        {
            lock (myLock)
            {
                if (SelectedProcessStartInfo == null)
                    return;
                Stop();
                // Started even if Stop did nothing, e.g. when the status was not "已运行".
                Thread thread = new Thread(StartThread);
                thread.Start();
                Thread.Sleep(123);
            }
        }
        private static System.Diagnostics.ProcessWindowStyle GetWindowStyle(string style)
        {
            switch (style)
            {
                case "最大化":
                    return System.Diagnostics.ProcessWindowStyle.Maximized;
                case "最小化":
                    return System.Diagnostics.ProcessWindowStyle.Minimized;
                case "正常":
                    return System.Diagnostics.ProcessWindowStyle.Normal;
                // Unmatched or null descriptions launch the program hidden.
                default:
                    return System.Diagnostics.ProcessWindowStyle.Hidden;
            }
        }
        /// <summary>
        /// Removes the selected item's row by ProcessID and then reloads the list. If no row
        /// matches, the list is left as it is, and the ID is not removed from stopedProcess.
        /// </summary>
        public void Delete()
        {
            if (SelectedProcessStartInfo == null)
                return;
            using (DbContext context = new DbContext())
            {
                var processStartInfo = context.ProcessStartInfos.Where(ps => ps.ProcessID == SelectedProcessStartInfo.ProcessID).FirstOrDefault();
                if (processStartInfo != null)
                {
                    context.ProcessStartInfos.Remove(processStartInfo);
                    context.SaveChanges();
                    Query();
                }
            }
        }
        /// <summary>
        /// Writes the edit buffer to the database. Adding inserts a new row and reloads the whole
        /// list. Editing updates the row that has the buffer's ProcessID, then copies the buffer
        /// into the selected item instead of reloading.
        /// </summary>
        public void Save()
        {
            using (DbContext context = new DbContext())
            {
                ProcessMonitor.Model.ProcessStartInfo processStartInfo;
                if (AddNew)
                {
                    processStartInfo = context.ProcessStartInfos.Add(new Model.ProcessStartInfo
                    {
                        ProcessNO = NewProcessStartInfo.ProcessNO,
                        ProcessPath = NewProcessStartInfo.ProcessPath,
                        ProcessName = NewProcessStartInfo.ProcessName,
                        ProcessFullPath = NewProcessStartInfo.ProcessFullPath,
                        Arguments = NewProcessStartInfo.Arguments,
                        WindowStyle = NewProcessStartInfo.WindowStyleID,
                        ProcessDescription = NewProcessStartInfo.ProcessDescription,
                        IsEnabled = NewProcessStartInfo.IsEnabled
                    });
                    // The reload runs while this context is still open, using its own separate
                    // context.
                    context.SaveChanges();
                    Query();
                }
                else
                {
                    // If the row no longer exists, nothing is saved and the selected item is left
                    // unchanged.
                    processStartInfo = context.ProcessStartInfos.Where(infos => infos.ProcessID == NewProcessStartInfo.ProcessID).FirstOrDefault();
                    if (processStartInfo != null)
                    {
                        processStartInfo.ProcessNO = NewProcessStartInfo.ProcessNO;
                        processStartInfo.ProcessFullPath = NewProcessStartInfo.ProcessFullPath;
                        processStartInfo.ProcessPath = NewProcessStartInfo.ProcessPath;
                        processStartInfo.ProcessName = NewProcessStartInfo.ProcessName;
                        processStartInfo.Arguments = NewProcessStartInfo.Arguments;
                        processStartInfo.WindowStyle = NewProcessStartInfo.WindowStyleID;
                        processStartInfo.ProcessDescription = NewProcessStartInfo.ProcessDescription;
                        processStartInfo.IsEnabled = NewProcessStartInfo.IsEnabled;
                        // Locked so a monitoring pass never sees the selected item half-updated
                        // while it is being launched or checked.
                        lock (myLock)
                        {
                            context.SaveChanges();
                            SelectedProcessStartInfo.Clone(NewProcessStartInfo);
                        }
                    }
                }
            }
        }
    }
}

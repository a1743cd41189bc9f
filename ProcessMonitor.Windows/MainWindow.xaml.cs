/*
 * Code-behind for the main window, which puts one ProcessStartInfoViewModel behind the bindings,
 * the timer and every button. On load it queries the program list, fills the window-style combo
 * box and starts a timer that runs the view model's ProcessMonitor at once and then every 5
 * seconds until the window closes. Login state is held statically in LoginViewModel and is copied
 * into viewModel.IsLogin after each login or logout. Add and edit set AddNew first and then bind
 * the editor to NewProcessStartInfo, which Save stores.
 */
using System;
using System.Threading;
using System.Windows;
using ControlLibrary;
using ControlLibrary.Common;
using ProcessMonitor.ViewModels;

namespace ProcessMonitor.Windows
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : AnimationWindow
    {
        /// <summary>
        /// The same instance is read by the XAML bindings, by the handlers below and by the timer
        /// callback on a thread-pool thread.
        /// </summary>
        private readonly ProcessStartInfoViewModel viewModel = new ProcessStartInfoViewModel();
        /// <summary>
        /// 进程监控定时器
        /// </summary>
        private Timer timer;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel.Query();
            cboWindowStyle.ItemsSource = viewModel.ProcessWindowStyles;
            // System.Threading.Timer runs the callback on a thread-pool thread, not the UI thread.
            // A due time of 0 makes the first check right after Query has filled the list.
            timer = new Timer(state => viewModel.ProcessMonitor(), null, 0, 5000);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Disposing the timer stops any further monitoring calls once the window is gone.
            timer.Dispose();
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LoginViewModel.LoginIn(txtUserCode.Text, txtPSWD.Password);
            }
            catch (Exception ex)
            {
                Messagebox.ShowError(ex.Message);
            }
            // This runs whether or not LoginIn threw, so the view model's flag always follows the
            // static login state, which stays false after a failed login.
            viewModel.IsLogin = LoginViewModel.IsLogin;
        }

        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            LoginViewModel.LoginOut();
            viewModel.IsLogin = LoginViewModel.IsLogin;
        }

        private void btnChangePassword_Click(object sender, RoutedEventArgs e)
        {
            new ChangePasswordWindow { Owner = this }.ShowDialog();
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                viewModel.Start();
            }
            catch (Exception ex)
            {
                // Start throws when the selected program is already running (message "此进程已经运行！");
                // the error goes into a message box instead of ending the program.
                Messagebox.ShowError(ex.Message);
            }
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Stop();
        }

        private void btnReStart_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ReStart();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            Edit(true);
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Editing needs a selected row; with none the click does nothing.
            if (viewModel.SelectedProcessStartInfo != null)
                Edit(false);
        }

        /// <summary>
        /// 新增或修改：编辑区显示新的 NewProcessStartInfo
        /// </summary>
        private void Edit(bool addNew)
        {
            // AddNew has to be set first, because it decides whether NewProcessStartInfo is a
            // blank record or a copy of the selected row; the editor is then bound to that object.
            viewModel.AddNew = addNew;
            editor.DataContext = viewModel.NewProcessStartInfo;
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Delete();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Without an object from Add or Edit there is nothing to save, so the click is
            // ignored.
            if (viewModel.NewProcessStartInfo != null)
                viewModel.Save();
        }
    }
}

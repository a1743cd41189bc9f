/*
 * Dialog that checks a new password typed twice, then passes the current and new passwords to
 * LoginViewModel.ChangePassword and reports success or the thrown exception's message.
 */
using System;
using System.Windows;
using ControlLibrary;
using ControlLibrary.Common;
using ProcessMonitor.ViewModels;

namespace ProcessMonitor.Windows
{
    /// <summary>
    /// ChangePasswordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChangePasswordWindow : AnimationWindow
    {
        public ChangePasswordWindow()
        {
            InitializeComponent();
            // Focus starts on the current-password box.
            txtPSWD.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // An empty new password is rejected before the two new entries are compared.
            if (txtPSWD1.Password.Length==0)
            {
                Messagebox.ShowInformation("请输入新密码！");
                txtPSWD1.Focus();
            }
            else if (!string.Equals(txtPSWD1.Password,txtPSWD2.Password))
            {
                Messagebox.ShowInformation("两次密码输入不一致，请重新输入！");
                // On a mismatch only the two new-password boxes are cleared, so the current
                // password stays entered.
                txtPSWD1.Clear();
                txtPSWD2.Clear();
                txtPSWD1.Focus();
            }
            else
            {
                try
                {
                    // Any exception thrown here counts as failure and skips the success message
                    // and Close.
                    LoginViewModel.ChangePassword(txtPSWD.Password, txtPSWD1.Password);
                    Messagebox.ShowInformation("修改成功！");
                    this.Close();
                }
                catch (Exception ex)
                {
                    Messagebox.ShowError(ex.Message);
                    txtPSWD1.Clear();
                    txtPSWD2.Clear();
                    // After a failure the current password is cleared as well, so all three boxes
                    // must be re-entered.
                    txtPSWD.Clear();
                    txtPSWD.Focus();
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

// 替身：代替作者自己的 WPF 控件库 ControlLibrary（任何包源都没有提供），只含本项目调用的成员。
using System.Windows;

namespace ControlLibrary
{
    /// <summary>
    /// 窗体基类（替身不带动画）
    /// </summary>
    public class AnimationWindow : Window
    {
    }
}

namespace ControlLibrary.Common
{
    /// <summary>
    /// 消息框
    /// </summary>
    public static class Messagebox
    {
        /// <summary>
        /// 提示信息
        /// </summary>
        public static void ShowInformation(string message)
        {
            MessageBox.Show(message, "提示", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        public static void ShowError(string message)
        {
            MessageBox.Show(message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}

// 替身：代替作者自己的 HelperLibrary 程序集（任何包源都没有提供），只含本项目调用的成员。
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;

namespace HelperLibrary
{
    /// <summary>
    /// 属性变更通知基类
    /// </summary>
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// 对象帮助类
    /// </summary>
    public static class ObjectHelper
    {
        /// <summary>
        /// 把源对象的每个可读写公共属性复制到本对象
        /// </summary>
        public static void Clone(this object target, object source)
        {
            foreach (var property in source.GetType().GetProperties())
            {
                if (property.CanRead && property.CanWrite)
                    property.SetValue(target, property.GetValue(source));
            }
        }
    }

    /// <summary>
    /// DES加密
    /// </summary>
    public static class DESEncrypt
    {
        /// <summary>
        /// DES（CBC）加密，返回Base64
        /// </summary>
        public static string Encode(string data, string key, string iv)
        {
            using (var des = new DESCryptoServiceProvider())
            using (var encryptor = des.CreateEncryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv)))
            {
                var bytes = Encoding.UTF8.GetBytes(data);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }

    /// <summary>
    /// 进程帮助类
    /// </summary>
    public static class ProcessHelper
    {
        /// <summary>
        /// 是否有进程的主模块为指定的完整路径（不区分大小写）
        /// </summary>
        public static bool IsRunning(string fullPath)
        {
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    if (string.Equals(process.MainModule.FileName, fullPath, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
                catch
                {
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 类型转换帮助类
    /// </summary>
    public static class ConvertHelper
    {
        /// <summary>
        /// 转换为bool，null为false
        /// </summary>
        public static bool ToBool(object value)
        {
            return Convert.ToBoolean(value);
        }
    }
}

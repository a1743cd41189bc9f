/*
 * Handles login, logout and password change against the Users table, keeping the result in static
 * state. A successful LoginIn stores the matched user in Session.User and sets IsLogin. LoginOut
 * clears both. ChangePassword relies on that stored user's ID. Passwords are never compared in
 * plain form: the typed text is run through Encode with the user's ID, and the output is compared
 * with the stored value.
 */
using ProcessMonitor.CommonClass;
using ProcessMonitor.Model;
using HelperLibrary;
using System;
using System.Linq;

namespace ProcessMonitor.ViewModels
{
    public class LoginViewModel
    {
        /// <summary>
        /// Static, so the flag is shared by the whole application; only LoginIn and LoginOut change
        /// it.
        /// </summary>
        private static bool _isLogin;
        /// <summary>
        /// 登录状态
        /// </summary>
        public static bool IsLogin
        {
            get => _isLogin;
            private set => _isLogin = value;
        }
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="userCode">用户代码</param>
        /// <param name="password">密码</param>
        public static void LoginIn(string userCode, string password)
        {
            using (DbContext context = new DbContext())
            {
                var user = context.Users.Where(u => u.UserCode == userCode).FirstOrDefault();
                // An unknown user code gets the same message as a wrong password.
                if (user == null)
                {
                    throw new Exception("用户名或密码错误！");
                }
                // The user's ID is part of the encoding input, so the same password gives
                // different stored values for different users.
                var passwordEncode = Encode(password, user.UserID);
                if (string.Equals(user.UserPassword, passwordEncode))
                {
                    Session.User = user;
                    IsLogin = true;
                }
                else
                {
                    throw new Exception("用户名或密码错误！");
                }
            }
        }
        /// <summary>
        /// 登出
        /// </summary>
        public static void LoginOut()
        {
            Session.User = null;
            IsLogin = false;
        }
        /// <summary>
        /// 修改密码
        /// </summary>
        public static void ChangePassword(string oldPassword, string newPassword)
        {
            // Depends on LoginIn having set Session.User; that is only guaranteed while IsLogin is
            // true.
            if (!IsLogin)
                throw new Exception("对不起，您未登录，请先登录！");
            using (DbContext context = new DbContext())
            {
                var user = context.Users.Where(u => u.UserID == Session.User.UserID).FirstOrDefault();
                // If the row has vanished, the method returns without an error and nothing
                // changes.
                if (user != null)
                {
                    var passwordEncode = Encode(oldPassword, user.UserID);
                    if (string.Equals(passwordEncode, user.UserPassword))
                    {
                        user.UserPassword = Encode(newPassword, user.UserID);
                        context.SaveChanges();
                    }
                    else
                    {
                        throw new Exception("原密码输入有误！");
                    }
                }
            }
        }
        private static string Encode(string data, long key)
        {
            // The ID is zero-padded to at least eight digits before use, e.g. ID 42 becomes
            // "00000042"; longer IDs keep all their digits.
            return DESEncrypt.Encode(data, "KEY_HERE", key.ToString("D8"));
        }
    }
}

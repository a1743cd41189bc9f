/*
 * Tests the static LoginViewModel against the shipped database, where user admin has password
 * 123456. Failures come out as plain Exceptions with the Chinese messages checked here.
 */
using System;
using ProcessMonitor.ViewModels;
using Xunit;

namespace ProcessMonitor.Tests
{
    public class LoginViewModelTests : DatabaseTest
    {
        [Fact]
        public void LoginInWithShippedUserThenLoginOut()
        {
            LoginViewModel.LoginIn("admin", "123456");
            Assert.True(LoginViewModel.IsLogin);

            LoginViewModel.LoginOut();
            Assert.False(LoginViewModel.IsLogin);
        }

        [Theory]
        [InlineData("admin", "654321")]
        [InlineData("nobody", "123456")]
        public void LoginInRefusesWrongPasswordAndUnknownUser(string userCode, string password)
        {
            // Assert.Throws<Exception> requires exactly Exception and not a subclass, and a
            // refused login must leave IsLogin false.
            var error = Assert.Throws<Exception>(() => LoginViewModel.LoginIn(userCode, password));
            Assert.Equal("用户名或密码错误！", error.Message);
            Assert.False(LoginViewModel.IsLogin);
        }

        [Fact]
        public void ChangePasswordReplacesTheOldOne()
        {
            LoginViewModel.LoginIn("admin", "123456");
            LoginViewModel.ChangePassword("123456", "654321");
            LoginViewModel.LoginOut();

            // The old password is refused after the change, which shows the stored password itself
            // was replaced.
            Assert.Throws<Exception>(() => LoginViewModel.LoginIn("admin", "123456"));
            LoginViewModel.LoginIn("admin", "654321");
            Assert.True(LoginViewModel.IsLogin);
        }

        [Fact]
        public void ChangePasswordRefusedWhenNotLoggedInOrOldPasswordWrong()
        {
            // The not-logged-in check comes before the old-password check, since this call's old
            // password would be correct.
            var error = Assert.Throws<Exception>(() => LoginViewModel.ChangePassword("123456", "654321"));
            Assert.Equal("对不起，您未登录，请先登录！", error.Message);

            LoginViewModel.LoginIn("admin", "123456");
            error = Assert.Throws<Exception>(() => LoginViewModel.ChangePassword("000000", "654321"));
            Assert.Equal("原密码输入有误！", error.Message);
            // Logging in again with 123456 shows that the refused change left the password as it
            // was.
            LoginViewModel.LoginOut();
            LoginViewModel.LoginIn("admin", "123456");
        }
    }
}

/*
 * Static holder for the logged-in user, set at login and cleared at logout.
 */
using ProcessMonitor.Model;
namespace ProcessMonitor.CommonClass
{
    class Session
    {
        /// <summary>
        /// 用户
        /// </summary>
        public static User User { get; set; }
    }
}

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ProcessMonitor.Model
{
    /// <summary>
    /// 进程窗体样式
    /// </summary>

    public class ProcessWindowStyle
    {
        /// <summary>
        /// 进程窗体样式ID
        /// </summary>
        [Key]
        public long ProcessWindowStyleID { get; set; }
        /// <summary>
        /// 进程窗体样式编号
        /// </summary>
        public string ProcessWindowStyleNO { get; set; }
        /// <summary>
        /// 进程窗体样式名称
        /// </summary>
        public string ProcessWindowStyleName { get; set; }
        /// <summary>
        /// 进程窗体样式描述
        /// </summary>
        public string ProcessWindowStyleDescription { get; set; }
        /// <summary>
        /// 进程启动配置集合
        /// </summary>
        public virtual ICollection<ProcessStartInfo> ProcessStartInfos { get; set; }
    }
}

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ProcessMonitor.Model
{
    /// <summary>
    /// The table name is fixed so renaming the class keeps the mapping. WindowStyle is a nullable
    /// key naming the ProcessWindowStyle navigation property by string, so renaming that property
    /// must update the attribute; null means no window style is set.
    /// </summary>
    [Table("ProcessStartInfos")]
    public class ProcessStartInfo
    {
        /// <summary>
        /// 程序启动配置ID
        /// </summary>
        [Key]
        public long ProcessID { get; set; }
        /// <summary>
        /// 程序启动配置编号
        /// </summary>
        public string ProcessNO { get; set; }
        /// <summary>
        /// 程序启动配置完整路径
        /// </summary>
        public string ProcessFullPath { get; set; }
        /// <summary>
        /// 程序启动配置路径
        /// </summary>
        public string ProcessPath { get; set; }
        /// <summary>
        /// 程序启动配置名
        /// </summary>
        public string ProcessName { get; set; }
        /// <summary>
        /// 程序启动参数
        /// </summary>
        public string Arguments { get; set; }
        /// <summary>
        /// 程序启动窗口样式
        /// </summary>
        [ForeignKey("ProcessWindowStyle")]
        public long? WindowStyle { get; set; }
        /// <summary>
        /// 程序启动配置描述
        /// </summary>
        public string ProcessDescription { get; set; }
        /// <summary>
        /// 程序启动配置启用状态
        /// </summary>
        public bool? IsEnabled { get; set; }
        /// <summary>
        /// 程序启动配置对应的窗口显示样式
        /// </summary>
        public virtual ProcessWindowStyle ProcessWindowStyle { get; set; }
    }
}

/*
 * Bindable record for one monitored program: its launch settings, copied from a database row, plus
 * a run status that the view model writes during monitoring. Each property setter stores the value
 * and calls the inherited OnPropertyChanged with the property's name, but only when the value
 * differs, so assigning the same value again raises nothing. The view model uses ProcessFullPath
 * to find the program among running processes and to kill it. It uses ProcessPath as the working
 * directory, ProcessName as the file to launch and WindowStyle as the window mode.
 */
using HelperLibrary;

namespace ProcessMonitor.Models
{
    public class ProcessStartInfo : NotifyPropertyChanged
    {
        private long _processID;
        private string _processNO;
        private string _processPath;
        private string _processName;
        private string _arguments;
        /// <summary>
        /// Key of the window style row, which is what gets saved; WindowStyle below holds that
        /// row's description text.
        /// </summary>
        private long? _windowStyleID;
        /// <summary>
        /// Description text such as "最大化", "最小化" or "正常"; the view model turns it into a launch
        /// window mode, and any other text, including null, means Hidden.
        /// </summary>
        private string _windowStyle;
        private string _processDescription;
        /// <summary>
        /// Full executable path, compared case-insensitively with each running process's main
        /// module file name when stopping.
        /// </summary>
        private string _processFullPath;
        /// <summary>
        /// New objects start enabled, so an item created for adding is monitored and auto-started
        /// unless the user clears it.
        /// </summary>
        private bool? _isEnabled = true;
        /// <summary>
        /// Not read from the database; the view model sets it to texts such as "已运行", "已停止", "启动失败"
        /// or "未监控", and Start and Stop branch on the exact strings.
        /// </summary>
        private string _processStatus;
        public long ProcessID
        {
            get
            {
                return _processID;
            }
            set
            {
                // String comparison here is by value, so an equal but separate string raises no
                // notification.
                if (_processID != value)
                {
                    _processID = value;
                    OnPropertyChanged("ProcessID");
                }
            }
        }
        public string ProcessNO
        {
            get
            {
                return _processNO;
            }
            set
            {
                if (_processNO != value)
                {
                    _processNO = value;
                    OnPropertyChanged("ProcessNO");
                }
            }
        }
        public string ProcessPath
        {
            get
            {
                return _processPath;
            }
            set
            {
                if (_processPath != value)
                {
                    _processPath = value;
                    OnPropertyChanged("ProcessPath");
                }
            }
        }
        public string ProcessName
        {
            get
            {
                return _processName;
            }
            set
            {
                if (_processName != value)
                {
                    _processName = value;
                    OnPropertyChanged("ProcessName");
                }
            }
        }
        public string Arguments
        {
            get
            {
                return _arguments;
            }
            set
            {
                if (_arguments != value)
                {
                    _arguments = value;
                    OnPropertyChanged("Arguments");
                }
            }
        }
        public long? WindowStyleID
        {
            get
            {
                return _windowStyleID;
            }
            set
            {
                // Lifted nullable comparison: null and null count as equal, while null and any
                // number differ, so clearing the ID notifies once.
                if (_windowStyleID != value)
                {
                    _windowStyleID = value;
                    OnPropertyChanged("WindowStyleID");
                }
            }
        }
        public string WindowStyle
        {
            get
            {
                return _windowStyle;
            }
            set
            {
                if (_windowStyle != value)
                {
                    _windowStyle = value;
                    OnPropertyChanged("WindowStyle");
                }
            }
        }
        public string ProcessDescription
        {
            get
            {
                return _processDescription;
            }
            set
            {
                if (_processDescription != value)
                {
                    _processDescription = value;
                    OnPropertyChanged("ProcessDescription");
                }
            }
        }
        public string ProcessFullPath
        {
            get
            {
                return _processFullPath;
            }
            set
            {
                if (_processFullPath != value)
                {
                    _processFullPath = value;
                    OnPropertyChanged("ProcessFullPath");
                }
            }
        }
        public bool? IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // null, true and false are three distinct states here; switching from null to
                // false still notifies.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        public string ProcessStatus
        {
            get
            {
                return _processStatus;
            }
            set
            {
                // Status strings are compared by value, so repeating the same status on every
                // monitoring pass raises no event.
                if (_processStatus != value)
                {
                    _processStatus = value;
                    OnPropertyChanged("ProcessStatus");
                }
            }
        }
    }
}

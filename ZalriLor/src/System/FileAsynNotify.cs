/*
 * Progress notifier for byte transfers: setting Total caches a formatted size, and SetMessage
 * builds the status line from it, the completed bytes and the average rate per second.
 */
using System;
using System.Utility;

namespace System
{
    public class FileAsynNotify : DefaultAsynNotify
    {
        /// <summary>
        /// Placeholders in order: total size, completed size, speed.
        /// </summary>
        public string MessageFormat = "总大小{0}，已完成{1}，平均速度{2}/s";

        private string _TotalDesc;
        private double _Total;
        public override double Total
        {
            get
            {
                return _Total;
            }

            protected set
            {
                _Total = value;
                _TotalDesc = Helper.File.GetFileSize((Int64)value, "F2");
                OnPropertyChanged("Total");
            }
        }

        protected override void SetMessage(string mes)
        {
            var t = UsedSecond;
            var complete = Helper.File.GetFileSize((Int64)Completed, "F4");

            string speed = "0KB";
            // Guards the division: until any time has elapsed the speed stays "0KB". Example:
            // 1048576 bytes after 2 seconds formats 524288 bytes per second.
            if (t > 0)
                speed = Helper.File.GetFileSize((Int64)(Completed / t), "F2");

            Message = string.Format(MessageFormat, _TotalDesc, complete, speed);
        }
    }
}

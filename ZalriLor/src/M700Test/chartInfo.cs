using System.Collections.Generic;

namespace M700Test
{
    // 图表曲线参数
    public class chartInfo
    {
        /// <summary>
        /// Nothing here checks that the value is one of the codes listed alongside.
        /// </summary>
        public int _type { get; set; }     // 0:1D, 1:1W, 2:1M, 3:3M, 4:1Y, 5:2Y, 6:全部         

        public char _timeRange {get;set;}       // 数据的时间间隔

        /// <summary>
        /// 横坐标值(可用于显示数据的时间点或横坐标)
        /// </summary>
        public List<string> _xValues{get;set;}

        public List<double> _yValues { get; set; }
    }
}

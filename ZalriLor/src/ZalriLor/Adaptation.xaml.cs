/*
 * Drives a height adaptation (calibration) workflow over the shared device object
 * MainWindow._MouseHid: buttons send step codes through CommandManager.SetHeightCmd, and two
 * device events move the tab control between the ready, enter and result pages. Both handlers run
 * their work through Dispatcher.Invoke, so the UI is updated on the control's own thread whichever
 * thread raises the event. Result codes arrive through M700CalibrationData_Event and set the
 * status and result labels that the confirm button later reads back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ZalriLor
{
    /// <summary>
    /// 高度适配
    /// </summary>
    public partial class Adaptation : UserControl
    {
        public Adaptation()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent so that the named elements the handlers touch
            // already exist.
            MainWindow._MouseHid.AdaptationMsg_event += _MouseHid_AdaptationMsg_event;
            MainWindow._MouseHid.M700CalibrationData_Event += _MouseHid_M700CalibrationData_Event;
        }

        private void _MouseHid_AdaptationMsg_event(byte msg)
        {
            // Invoke is synchronous, so the thread that raised the event waits until the tab
            // change has been applied.
            this.Dispatcher.Invoke(() =>
            {
                // 0x00 shows the ready page, 0x03 and 0x04 show the enter page, and 0x01, 0x02 or
                // any other value leaves the selected tab unchanged.
                switch (msg)
                {
                    case 0x00:
                        {
                            tabControl.SelectedItem = tab_ReadyCali;
                        }
                        break;
                    case 0x01:
                    case 0x02:
                    default:
                        break;
                    case 0x04:
                        {
                            tabControl.SelectedItem = tab_EnterCali;
                        }
                        break;
                    case 0x03:
                        {
                            tabControl.SelectedItem = tab_EnterCali;
                        }
                        break;
                }
            });
        }
        /// <summary>
        /// 马达校准数据反馈
        /// </summary>
        /// <param name="result"></param>
        private void _MouseHid_M700CalibrationData_Event(byte result)
        {
            this.Dispatcher.Invoke(() =>
            {
                // 0x81 only updates the status text; 0x82 and 0x83 are both treated as success and
                // 0x84 as failure, and those three switch to the result page.
                switch (result)
                {
                    case 0x81:
                        lb_status.Content = "状态:过程中{0x81}";

                        break;
                    case 0x82:
                        lb_status.Content = "状态:成功{0x82}";
                        lb_ResultCali.Content = "适配成功";
                        tabControl.SelectedItem = tab_ResultCali;
                        break;
                    case 0x83:
                        lb_status.Content = "状态:成功{0x83}";
                        lb_ResultCali.Content = "适配成功";
                        tabControl.SelectedItem = tab_ResultCali;
                        break;
                    case 0x84:
                        lb_status.Content = "状态:失败{0x84}";
                        lb_ResultCali.Content = "适配失败";
                        tabControl.SelectedItem = tab_ResultCali;
                        break;
                    default:
                        // Concatenating a byte prints it in decimal, so an unknown code 0x85 is
                        // shown as "133".
                        lb_status.Content = "返回值；" + result;
                        break;
                }
            });
        }
        /// <summary>
        /// 进入调试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button4_Click(object sender, RoutedEventArgs e)
        {
            lb_status.Content = "进入调试";
            // Each button sets the status text first, then sends its step code: 0x00 enter, 0x01
            // start, 0x02 pause, 0x03 quit, 0x04 confirm.
            CommandManager.SetHeightCmd(MainWindow._MouseHid, 0x00);
        }
        /// <summary>
        /// 开始调试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button5_Click(object sender, RoutedEventArgs e)
        {
            lb_status.Content = "开始调试";
            CommandManager.SetHeightCmd(MainWindow._MouseHid, 0x01);
        }
        /// <summary>
        /// 暂停调试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_stop_Click(object sender, RoutedEventArgs e)
        {
            lb_status.Content = "暂停调试";
            CommandManager.SetHeightCmd(MainWindow._MouseHid, 0x02);

        }
        /// <summary>
        /// 退出调试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_quit_Click(object sender, RoutedEventArgs e)
        {
            lb_status.Content = "退出调试";
            CommandManager.SetHeightCmd(MainWindow._MouseHid, 0x03);

        }
        /// <summary>
        /// 确认调试结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_sure_Click(object sender, RoutedEventArgs e)
        {
            // Echoes whatever the result label currently holds, such as "适配成功" after a 0x82 or
            // 0x83 result.
            lb_status.Content = "确认调试结果:" + lb_ResultCali.Content;
            CommandManager.SetHeightCmd(MainWindow._MouseHid, 0x04);
        }
    }
}

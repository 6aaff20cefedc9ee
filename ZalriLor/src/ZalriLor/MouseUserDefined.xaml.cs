using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZalriLor
{
    /// <summary>
    /// The button page: the mouse's eight buttons with their current functions. A click opens
    /// the button editor; its result is sent to the mouse for the current profile.
    /// </summary>
    public partial class MouseUserDefined : UserControl
    {
        public MouseUserDefined()
        {
            InitializeComponent();
            DataContext = MainWindow.mCurProfData;
        }

        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock label = (TextBlock)sender;
            byte btn = 0;
            UserDefinedForm form = new UserDefinedForm(label.Name, ref btn, this, label.Text) { Owner = Application.Current.MainWindow };
            bool? result = form.ShowDialog();
            if (result != true && form.isRestroe)
            {
                // Cancelled on an emptied macro: the button gets its factory function back.
                MainWindow.CurrentEntity.setBtnData((SetMouseBtn)btn, UserDefinedForm.MouseKeyVar);
                MainWindow.mCurProfData.LoadButtons(MainWindow.CurrentEntity);
            }
            else if (result != true && UserDefinedForm.MouseKeyVar[0] != 0xf2)
            {
                return;
            }
            // A macro (0xf2) has been uploaded and assigned by the editor itself.
            if (result == true || form.isRestroe)
            {
                List<byte[]> reports = CommandManager.Gen_ModeSetData(2, (byte)MainWindow.CurMouseProfileIndex, btn, UserDefinedForm.MouseKeyVar);
                foreach (byte[] report in reports)
                {
                    MainWindow._MouseHid.SendToDevice64(report, false, 1);
                }
            }
            if (MainWindow.mCurProfStatus == CurProfileStatus.Local)
            {
                MainWindow.IsNeedSave = true;
            }
        }
    }
}

/*
 * Hosts two colour pickers, a base palette (BasePic) and a user palette (UserPic), and switches
 * between them with the btnBase and btnDiy toggles that drive the tab index. On construction it
 * loads the stored profile row through SynProfile_Manage.GetAllRGB and uses its second entry to
 * pick which picker is active. When either picker signals through MyPicEvent, or the button is
 * released, the active picker's TempColor is taken and raised through MyAppEvent. Mouse up and
 * move events are passed on to whichever picker is active.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ZalriLor.Control
{
    /// <summary>
    /// Interaction logic for ColorPics.xaml
    /// </summary>
    public partial class ColorPics : UserControl
    {
        public delegate void AppEvent(System.Windows.Media.Color color);
        public event AppEvent MyAppEvent;
        public int TagID = 0;
        /// <summary>
        /// Static, so every instance reads and writes the same profile ID; 0 counts as unset.
        /// </summary>
        public static int SaveID = 0;
        public delegate List<string> GetColor(int ID);
        public event GetColor MyGetColorEvent;
        /// <summary>
        /// Static and replaced on each ReadDB call; entry 1 is a mode flag where 0 means base
        /// palette and anything else means user palette.
        /// </summary>
        public static List<string> ColorList = new List<string>();
        public System.Windows.Media.SolidColorBrush TempColor = new System.Windows.Media.SolidColorBrush();
        public System.Windows.Media.SolidColorBrush ShowColor = new System.Windows.Media.SolidColorBrush();
        public ColorPics()
        {
            InitializeComponent();
            EventReg();
            // Subscribed before ReadDB runs so that ReadDB's null check on MyGetColorEvent passes.
            MyGetColorEvent += new GetColor(ColorPics_MyGetColorEvent);
            ReadDB();
        }

        private List<string> ColorPics_MyGetColorEvent(int ID)
        {
            return SynProfile_Manage.GetAllRGB(ID);
        }
        public void EventReg()
        {
            // Removing before adding means repeated EventReg calls leave exactly one subscription
            // per picker.
            BasePic.MyPicEvent -= new BaseColorPic.PicEven(BasePic_MyClosePicEvent);
            BasePic.MyPicEvent += new BaseColorPic.PicEven(BasePic_MyClosePicEvent);
            UserPic.MyPicEvent -= new UserColor.PicEven(BasePic_MyClosePicEvent);
            UserPic.MyPicEvent += new UserColor.PicEven(BasePic_MyClosePicEvent);
        }

        public void IsCheck()
        {
            // For example, "0" checks btnBase and "1" checks btnDiy.
            if (Convert.ToInt16(ColorList[1])==0)
            {
                btnBase.IsChecked = true;
            }
            else
            {
                btnDiy.IsChecked = true;
            }
        }
        public void ReadDB()
        {
            if (MyGetColorEvent!=null)
            {
                // An unset ID falls back to profile 1, so the first read loads profile 1.
                if (SaveID == 0)
                {
                    SaveID = 1;
                }
              ColorList=  MyGetColorEvent(SaveID);
              if (ColorList.Count>0)
              {
                  IsCheck();
                  if (Convert.ToInt16(ColorList[1]) == 0)
                  {
                      // Hands this control's brush to the chosen picker before SetControl runs;
                      // during construction this is still the empty brush created by the field
                      // initializer.
                      BasePic.TempColor = this.TempColor;
                      btnBase.IsChecked = true;
                  }
                  else
                  {
                      UserPic.TempColor = this.TempColor;
                      btnDiy.IsChecked = true;
                  }
                  // Both pickers are refreshed whichever tab is active.
                  BasePic.SetControl();
                  UserPic.SetControl();
              }
            }
        }

        /// <summary>
        /// Runs for either picker's event. The mode saved is taken from the toggle state, 0 for
        /// base and 1 for user, under the shared SaveID.
        /// </summary>
        private void BasePic_MyClosePicEvent()
        {
            if (btnBase.IsChecked == true)
            {
                TempColor = BasePic.TempColor;
                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 0);
            }
            else
            {
                TempColor = UserPic.TempColor;
                SynProfile_Manage.UpdateStart(ColorPics.SaveID, 1);
            }
            MyAppEvent(TempColor.Color);
        }

        private void btnBase_Checked(object sender, RoutedEventArgs e)
        {
            // Base maps to tab 0 and user palette to tab 1.
            tab.SelectedIndex = 0;
        }

        private void btnDiy_Checked(object sender, RoutedEventArgs e)
        {
            tab.SelectedIndex = 1;
        }

        private void button_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The active picker commits its colour before TempColor is read. If neither toggle is
            // checked, the previous TempColor is sent again.
            if (btnBase.IsChecked == true)
            {
             
                BasePic.UpdateBaseColor();
         
                TempColor = BasePic.TempColor;
            }
            else if (btnDiy.IsChecked == true)
            {
                UserPic.UpdateColor();
                TempColor = UserPic.TempColor;
            }
            MyAppEvent(TempColor.Color);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Any state other than btnBase being checked routes the event to UserPic.
            if (btnBase.IsChecked == true)
            {
                BasePic.MouseUp();
            }
            else
            {
                UserPic.MyMouseUp();
            }
        }

        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (btnBase.IsChecked == true)
            {
                BasePic.ColorMouseMove();
            }
            else
            {
             UserPic.ColourMouseMover();
            }
        }

        private void BasePic_MyExitColorPic(object sender, EventArgs e)
        {

        }
    }
}

/*
 * These are the button editor's small bindable models: the delay mode and page enums, the delay
 * box text and the brush set for the page tabs. ThisDatasource is driven only through setTabColor.
 * One call recomputes all eighteen tab, icon and text brushes from a CurSettingPage, so the caller
 * needs no memory of the previous page. Until that first call every brush field is null.
 */
using System;
using System.Windows.Media;

namespace ZalriLor
{
    /// <summary>How a recorded macro's delays are taken: 0 recorded, 1 fixed, 2 none.</summary>
    public enum DelayTimeType
    {
        Define = 0,
        UserDefined = 1,
        Noting = 2
    }

    /// <summary>The pages of the button editor, in the order of its tabs.</summary>
    public enum CurSettingPage
    {
        MACRO = 0,
        KBPressHotKey = 1,
        MousePKey = 2,
        HOTKEY = 3,
        MULTIMEDIA = 4,
        QUICKLAUNCH = 5,
        /// <summary>
        /// These three take no explicit value, so they follow on as 6, 7 and 8. None has a tab, so
        /// setTabColor with any of them highlights nothing.
        /// </summary>
        NULL,
        TextPage,
        DEFAULTFUNCTION
    }

    /// <summary>The delay shown in the macro editor's box.</summary>
    public class UserDefined_Source : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// The delay starts as the text "50". Because it is a string, the box can hold text that is
        /// not a number, and whatever uses it as a delay has to convert it.
        /// </summary>
        private string delayTime = "50";

        public string DelayTime { get { return delayTime; } set { Set(ref delayTime, value); } }
    }

    /// <summary>Holds the images of the macro step types.</summary>
    public class MacroAction
    {
    }

    /// <summary>
    /// The colours of the button editor's six page tabs: the current page's tab, icon and text
    /// are highlighted.
    /// </summary>
    public class ThisDatasource : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// The four brushes are static and made once, and all instances share them. Unselected tabs
        /// use Brushes.Transparent and the selected text uses Brushes.White instead.
        /// </summary>
        private static readonly Brush TabSelected = new SolidColorBrush(Color.FromRgb(0x3C, 0x3C, 0x3C));
        private static readonly Brush IconSelected = new SolidColorBrush(Color.FromRgb(0xF5, 0x00, 0x00));
        private static readonly Brush IconNormal = new SolidColorBrush(Color.FromRgb(0x80, 0x80, 0x80));
        private static readonly Brush TextNormal = new SolidColorBrush(Color.FromArgb(255, 180, 174, 174));

        /// <summary>
        /// Each of the six pages has three brushes: its tab background, its icon and its text.
        /// </summary>
        private Brush tabMACRO, tabKBPressHotKey, tabMousePKey, tabHOTKEY, tabMULTIMEDIA, tabQUICKLAUNCH;
        private Brush mACROIcon, kBPressHotKeyIcon, mousePKeyIcon, hOTKEYIcon, mULTIMEDIAIcon, qUICKLAUNCHIcon;
        private Brush mACROtxt, kBPressHotKeytxt, mousePKeytxt, hOTKEYtxt, mULTIMEDIAtxt, qUICKLAUNCHtxt;

        public Brush TabMACRO { get { return tabMACRO; } set { Set(ref tabMACRO, value); } }
        public Brush TabKBPressHotKey { get { return tabKBPressHotKey; } set { Set(ref tabKBPressHotKey, value); } }
        public Brush TabMousePKey { get { return tabMousePKey; } set { Set(ref tabMousePKey, value); } }
        public Brush TabHOTKEY { get { return tabHOTKEY; } set { Set(ref tabHOTKEY, value); } }
        public Brush TabMULTIMEDIA { get { return tabMULTIMEDIA; } set { Set(ref tabMULTIMEDIA, value); } }
        public Brush TabQUICKLAUNCH { get { return tabQUICKLAUNCH; } set { Set(ref tabQUICKLAUNCH, value); } }
        public Brush MACROIcon { get { return mACROIcon; } set { Set(ref mACROIcon, value); } }
        public Brush KBPressHotKeyIcon { get { return kBPressHotKeyIcon; } set { Set(ref kBPressHotKeyIcon, value); } }
        public Brush MousePKeyIcon { get { return mousePKeyIcon; } set { Set(ref mousePKeyIcon, value); } }
        public Brush HOTKEYIcon { get { return hOTKEYIcon; } set { Set(ref hOTKEYIcon, value); } }
        public Brush MULTIMEDIAIcon { get { return mULTIMEDIAIcon; } set { Set(ref mULTIMEDIAIcon, value); } }
        public Brush QUICKLAUNCHIcon { get { return qUICKLAUNCHIcon; } set { Set(ref qUICKLAUNCHIcon, value); } }
        public Brush MACROtxt { get { return mACROtxt; } set { Set(ref mACROtxt, value); } }
        public Brush KBPressHotKeytxt { get { return kBPressHotKeytxt; } set { Set(ref kBPressHotKeytxt, value); } }
        public Brush MousePKeytxt { get { return mousePKeytxt; } set { Set(ref mousePKeytxt, value); } }
        public Brush HOTKEYtxt { get { return hOTKEYtxt; } set { Set(ref hOTKEYtxt, value); } }
        public Brush MULTIMEDIAtxt { get { return mULTIMEDIAtxt; } set { Set(ref mULTIMEDIAtxt, value); } }
        public Brush QUICKLAUNCHtxt { get { return qUICKLAUNCHtxt; } set { Set(ref qUICKLAUNCHtxt, value); } }

        /// <summary>
        /// Each of the eighteen assignments compares the page on its own, so the brushes never
        /// depend on what was set before. For example, HOTKEY gives TabHOTKEY TabSelected,
        /// HOTKEYIcon IconSelected and HOTKEYtxt white. The other fifteen get Transparent,
        /// IconNormal or TextNormal.
        /// </summary>
        public void setTabColor(CurSettingPage page)
        {
            TabMACRO = page == CurSettingPage.MACRO ? TabSelected : Brushes.Transparent;
            TabKBPressHotKey = page == CurSettingPage.KBPressHotKey ? TabSelected : Brushes.Transparent;
            TabMousePKey = page == CurSettingPage.MousePKey ? TabSelected : Brushes.Transparent;
            TabHOTKEY = page == CurSettingPage.HOTKEY ? TabSelected : Brushes.Transparent;
            TabMULTIMEDIA = page == CurSettingPage.MULTIMEDIA ? TabSelected : Brushes.Transparent;
            TabQUICKLAUNCH = page == CurSettingPage.QUICKLAUNCH ? TabSelected : Brushes.Transparent;
            // An unselected icon falls back to IconNormal rather than Transparent, so every icon
            // stays visible while only the current one is in the selected colour.
            MACROIcon = page == CurSettingPage.MACRO ? IconSelected : IconNormal;
            KBPressHotKeyIcon = page == CurSettingPage.KBPressHotKey ? IconSelected : IconNormal;
            MousePKeyIcon = page == CurSettingPage.MousePKey ? IconSelected : IconNormal;
            HOTKEYIcon = page == CurSettingPage.HOTKEY ? IconSelected : IconNormal;
            MULTIMEDIAIcon = page == CurSettingPage.MULTIMEDIA ? IconSelected : IconNormal;
            QUICKLAUNCHIcon = page == CurSettingPage.QUICKLAUNCH ? IconSelected : IconNormal;
            // An unselected label falls back to TextNormal, an opaque colour (alpha 255), rather
            // than disappearing.
            MACROtxt = page == CurSettingPage.MACRO ? Brushes.White : TextNormal;
            KBPressHotKeytxt = page == CurSettingPage.KBPressHotKey ? Brushes.White : TextNormal;
            MousePKeytxt = page == CurSettingPage.MousePKey ? Brushes.White : TextNormal;
            HOTKEYtxt = page == CurSettingPage.HOTKEY ? Brushes.White : TextNormal;
            MULTIMEDIAtxt = page == CurSettingPage.MULTIMEDIA ? Brushes.White : TextNormal;
            QUICKLAUNCHtxt = page == CurSettingPage.QUICKLAUNCH ? Brushes.White : TextNormal;
        }
    }
}

using System;
using System.Collections.ObjectModel;

namespace ZalriLor
{
    public enum MacroItemType
    {
        MouseDown,
        MouseUp,
        KeyDown,
        KeyUP,
        TimeOut
    }

    /// <summary>
    /// One macro: its name, id on the mouse, delay type and delay, and its steps.
    /// </summary>
    public class EmpMarco
    {
        public string Name { get; set; }
        public int MarcoId { get; set; }
        public int TimeType { get; set; }
        public int DelayTime { get; set; }
        public ObservableCollection<LayerItem> Litem { get; set; } = new ObservableCollection<LayerItem>();
    }

    /// <summary>
    /// One macro step. EventType: 1 delay, 2 key down, 3 key up, 4 mouse down, 5 mouse up.
    /// The label shows until the delay editor is opened.
    /// </summary>
    public class LayerItem : BaseNotifyPropertyChanged
    {
        private string title;
        private string lbIsShow = "Visible";
        private string isShow = "Hidden";

        public LayerItem()
        {
        }

        public LayerItem(MacroItemType pressType, string s, int n)
        {
            PressType = pressType;
            title = s;
            PressNumber = n;
        }

        public int EventType { get; set; }
        public MacroItemType PressType { get; set; }
        public int PressNumber { get; set; }
        /// <summary>The delay in ms; it does not notify, so typing into its box is not re-pushed.</summary>
        public int Sec { get; set; }
        public byte FwValue { get; set; }

        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged("Title"); }
        }

        public string LbIsShow
        {
            get { return lbIsShow; }
            set { lbIsShow = value; OnPropertyChanged("LbIsShow"); }
        }

        public string IsShow
        {
            get { return isShow; }
            set { isShow = value; OnPropertyChanged("IsShow"); }
        }
    }
}

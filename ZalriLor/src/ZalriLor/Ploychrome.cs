using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriLor.FmKeyModule;

namespace ZalriLor
{
    /// <summary>The effect of a PolyChrome layer; the values are the mode codes.</summary>
    public enum ItemType
    {
        None = 0,
        Wave = 1,
        Breathe = 2,
        Static = 3,
        Colorfucl = 4,
        Reaction = 5
    }

    /// <summary>How a preset is added: new, copied or imported from a .blseffect file.</summary>
    public enum CreateType
    {
        NewFile,
        CopyFIle,
        Input
    }

    public class EmpWaveName
    {
        public int EmpID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>An entry of the preset list: its name and PID in the store.</summary>
    public class EmpPloychrome : BaseNotifyPropertyChanged
    {
        private string name;

        public string Name { get { return name; } set { Set(ref name, value); } }
        public int EmpID { get; set; }
    }

    /// <summary>
    /// A PolyChrome preset: its layers, the zones (0 left, 1 right, 2 front, 3 middle, 4 logo,
    /// 5 wheel, 6 behind) no layer owns yet, and the state of the zone boxes and buttons.
    /// </summary>
    public class Ploychrome : BaseNotifyPropertyChanged
    {
        public const int Zones = 7;

        private bool addLayer_enable, deleteLayer_enable, apply_enable;
        private bool chk_left, chk_right, chk_front, chk_middle, chk_logo, chk_wheel, chk_behind;
        private bool chk_left_enable, chk_right_enable, chk_front_enable, chk_middle_enable, chk_logo_enable, chk_wheel_enable, chk_behind_enable;

        public ObservableCollection<LightLayerItem> LayerItems { get; set; } = new ObservableCollection<LightLayerItem>();
        public List<int> SelectAble { get; set; } = new List<int>();

        public bool AddLayer_enable { get { return addLayer_enable; } set { Set(ref addLayer_enable, value); } }
        public bool DeleteLayer_enable { get { return deleteLayer_enable; } set { Set(ref deleteLayer_enable, value); } }
        public bool Apply_enable { get { return apply_enable; } set { Set(ref apply_enable, value); } }
        public bool Chk_left { get { return chk_left; } set { Set(ref chk_left, value); } }
        public bool Chk_right { get { return chk_right; } set { Set(ref chk_right, value); } }
        public bool Chk_front { get { return chk_front; } set { Set(ref chk_front, value); } }
        public bool Chk_middle { get { return chk_middle; } set { Set(ref chk_middle, value); } }
        public bool Chk_logo { get { return chk_logo; } set { Set(ref chk_logo, value); } }
        public bool Chk_wheel { get { return chk_wheel; } set { Set(ref chk_wheel, value); } }
        public bool Chk_behind { get { return chk_behind; } set { Set(ref chk_behind, value); } }
        public bool Chk_left_enable { get { return chk_left_enable; } set { Set(ref chk_left_enable, value); } }
        public bool Chk_right_enable { get { return chk_right_enable; } set { Set(ref chk_right_enable, value); } }
        public bool Chk_front_enable { get { return chk_front_enable; } set { Set(ref chk_front_enable, value); } }
        public bool Chk_middle_enable { get { return chk_middle_enable; } set { Set(ref chk_middle_enable, value); } }
        public bool Chk_logo_enable { get { return chk_logo_enable; } set { Set(ref chk_logo_enable, value); } }
        public bool Chk_wheel_enable { get { return chk_wheel_enable; } set { Set(ref chk_wheel_enable, value); } }
        public bool Chk_behind_enable { get { return chk_behind_enable; } set { Set(ref chk_behind_enable, value); } }

        /// <summary>A new preset: no layers, every zone free, no box ticked.</summary>
        public void initHt()
        {
            LayerItems.Clear();
            SelectAble = Enumerable.Range(0, Zones).ToList();
            SetZones(new List<int>());
        }

        /// <summary>
        /// Makes a loaded preset consistent: a zone belongs to the first layer that claims it,
        /// the free pool is every other zone, and the boxes of owned zones are ticked.
        /// </summary>
        public void Checkin()
        {
            List<int> owned = new List<int>();
            foreach (LightLayerItem layer in LayerItems)
            {
                layer.SelAble = layer.SelAble.Where(z => z >= 0 && z < Zones && !owned.Contains(z)).Distinct().ToList();
                owned.AddRange(layer.SelAble);
            }
            SelectAble = Enumerable.Range(0, Zones).Where(z => !owned.Contains(z)).ToList();
            SetZones(owned);
        }

        private void SetZones(List<int> ticked)
        {
            Chk_left = ticked.Contains(0);
            Chk_right = ticked.Contains(1);
            Chk_front = ticked.Contains(2);
            Chk_middle = ticked.Contains(3);
            Chk_logo = ticked.Contains(4);
            Chk_wheel = ticked.Contains(5);
            Chk_behind = ticked.Contains(6);
        }
    }
}

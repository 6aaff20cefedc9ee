/*
 * Holds one PolyChrome layer's effect type and the settings of every effect side by side, one
 * property group per effect (Stic, Bre, Rea, Clr, Wave), with initializer defaults of level 100,
 * speed 20 and opaque red. ToString picks the layer's list label from LightType and IsEnglish.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

namespace ZalriLor.FmKeyModule
{
    /// <summary>
    /// One layer of a PolyChrome preset: its effect, the zones it owns and the settings of each
    /// effect (levels 0..100, speeds 0..255). Brushes go to JSON as "#AARRGGBB".
    /// </summary>
    public class LightLayerItem
    {
        /// <summary>
        /// Newtonsoft.Json uses this public parameterless constructor when reading a layer back, so
        /// the initializer defaults apply before stored values overwrite them.
        /// </summary>
        public LightLayerItem()
        {
        }

        /// <summary>
        /// Only the type and language are taken; every effect setting keeps its initializer
        /// default.
        /// </summary>
        public LightLayerItem(bool isNew, ItemType type, bool isEnglish)
        {
            LightType = type;
            IsEnglish = isEnglish;
        }

        public ItemType LightType { get; set; }
        public bool IsEnglish { get; set; }
        public List<int> SelAble { get; set; } = new List<int>();
        public Hashtable RecList { get; set; } = new Hashtable();

        public int SticTrs { get; set; } = 100;
        public bool SticRdmCol { get; set; }
        /// <summary>
        /// Red() runs once per brush initializer, so each layer and each colour slot gets its own
        /// SolidColorBrush rather than one shared object.
        /// </summary>
        public Brush SticCol { get; set; } = Red();

        public int BreTrs { get; set; } = 100;
        public bool BreRdmCol { get; set; }
        public int BreSpe { get; set; } = 20;
        public Brush BreCol_1 { get; set; } = Red();
        public Brush BreCol_2 { get; set; } = Red();

        public int ReaTrs { get; set; } = 100;
        public bool ReaRdmCol { get; set; }
        public int ReaSpe { get; set; } = 20;
        public Brush ReaCol_1 { get; set; } = Red();
        public Brush ReaCol_2 { get; set; } = Red();

        public int ClrTrs { get; set; } = 100;
        public int ClrSpe { get; set; } = 20;

        public int WaveTrs { get; set; } = 100;
        public int WaveSpe { get; set; } = 20;
        public int WaveType { get; set; }
        public bool WaveDireLeft { get; set; }
        /// <summary>
        /// The wave direction starts as right (true) with left false, matching WaveIsRight = true
        /// in DefaultValue_MouseLight.
        /// </summary>
        public bool WaveDireRight { get; set; } = true;

        private static Brush Red()
        {
            // This ARGB matches the "#FFF50000" strings of the default single-light settings.
            return new SolidColorBrush(Color.FromArgb(0xff, 0xf5, 0, 0));
        }

        /// <summary>The layer's name in the layer list.</summary>
        public override string ToString()
        {
            switch (LightType)
            {
                case ItemType.Wave: return IsEnglish ? "Wave" : "流光";
                case ItemType.Breathe: return IsEnglish ? "Breathe" : "呼吸";
                case ItemType.Static: return IsEnglish ? "Static" : "纯色";
                case ItemType.Colorfucl: return IsEnglish ? "Spectrum" : "光谱";
                case ItemType.Reaction: return IsEnglish ? "Reaction" : "反应";
                // Any ItemType not listed above, such as an unset value, is labelled None.
                default: return IsEnglish ? "None" : "无";
            }
        }
    }
}

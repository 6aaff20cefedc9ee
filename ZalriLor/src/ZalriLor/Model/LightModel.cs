namespace ZalriLor.Model
{
    /// <summary>The effects of the single-light page; the values are the mode codes.</summary>
    public enum LightType
    {
        PolyChrome = 0,
        Waves = 1,
        Breathe = 2,
        Static = 3,
        ColorCycle = 4,
        Reaction = 5
    }

    /// <summary>An entry of the effect list: its name and LightType code (1000 + mode).</summary>
    public class EmpMLightLsit
    {
        public string Name { get; set; }
        public int Pid { get; set; }
    }
}

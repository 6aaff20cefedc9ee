/*
 * Keeps the default single-light settings as public fields, and DefaultManager reads the stored
 * defaults as JSON bytes from the DefaultMouseLightValue row with PID 1.
 */
using System.Data;
using System.Data.SQLite;

namespace ZalriLor.Model
{
    /// <summary>
    /// The default single-light settings; colours as "#AARRGGBB".
    /// </summary>
    public class DefaultValue_MouseLight
    {
        public int LightType = 1003;
        public int LightValue = 204;
        public int MinutesClose = 5;
        public bool IsDelayLight;
        public string StaticColor = "#FFF50000";
        public string BreatheColor1 = "#FFF50000";
        public string BreatheColor2 = "#FFF50000";
        public string ReactionColor1 = "#FFF50000";
        public string ReactionColor2 = "#FFF50000";
        public int BreatheSpeed = 20;
        public int ReactionSpeed = 20;
        public int ColorfulSpeed = 20;
        public int WaveSpeed = 20;
        /// <summary>
        /// WaveType 0 and WaveIsRight true mirror the wave defaults of LightLayerItem.
        /// </summary>
        public int WaveType;
        public bool WaveIsRight = true;
    }

    public static class DefaultManager
    {
        /// <summary>The JSON bytes of the default single-light settings.</summary>
        public static byte[] QueryMouseSLDefault()
        {
            SQLiteParameter[] paras = { new SQLiteParameter("@PID", DbType.Int32) { Value = 1 } };
            DataTable dt = SQLiteHelper.ExecuteDataTable("select Datas from DefaultMouseLightValue where PID=@PID", paras);
            // With no PID 1 row, Rows[0] throws; the caller receives raw JSON bytes and decodes
            // them itself, for example with JsonHelper.
            return (byte[])dt.Rows[0]["Datas"];
        }
    }
}

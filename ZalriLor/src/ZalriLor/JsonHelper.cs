using System.Text;
using Newtonsoft.Json;

namespace ZalriLor
{
    /// <summary>
    /// Objects to UTF-8 JSON bytes and back: the format of the database's Datas columns and of
    /// the exported .blsmacro and .blseffect files.
    /// </summary>
    public static class JsonHelper
    {
        public static byte[] SerializeObjectToData(object value)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
        }

        public static string DeSerializeDataToString(byte[] data)
        {
            return Encoding.UTF8.GetString(data);
        }

        public static T DeserializeJsonToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}

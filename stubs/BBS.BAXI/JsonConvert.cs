// Part of the BBS.BAXI stand-in: the library's bundled JSON serializer, handing on to Newtonsoft.Json.
namespace Baxi.NewtonSoft.Json
{
    public static class JsonConvert
    {
        public static string SerializeObject(object value) => Newtonsoft.Json.JsonConvert.SerializeObject(value);

        public static T DeserializeObject<T>(string value) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value);
    }
}

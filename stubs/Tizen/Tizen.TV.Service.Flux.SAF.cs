// Stand-in for the platform library `Tizen.TV.Service.Flux.SAF`: its JSON helper.
using System.Text.Json;

namespace Tizen.TV.Service.Flux.SAF
{
    public static class JsonHelper
    {
        public static string Convert2Json(object value) => JsonSerializer.Serialize(value);
        public static T ParseJson<T>(string json) => JsonSerializer.Deserialize<T>(json);
    }
}

using Newtonsoft.Json;

namespace rCloud.Common
{
    /// <summary>
    /// Arguments handed to the main page through navigation, as a JSON string: whether it syncs on
    /// arrival and whether it comes straight from sign-in.
    /// </summary>
    public class MainPageSyncArgs
    {
        public bool DoSync { get; set; }
        public bool FromLogin { get; set; }

        public MainPageSyncArgs(bool doSync, bool fromLogin = false)
        {
            DoSync = doSync;
            FromLogin = fromLogin;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static MainPageSyncArgs Deserialize(string args)
        {
            return JsonConvert.DeserializeObject<MainPageSyncArgs>(args);
        }
    }
}

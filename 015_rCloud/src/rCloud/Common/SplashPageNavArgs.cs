using Newtonsoft.Json;

namespace rCloud.Common
{
    /// <summary>
    /// Arguments handed to the splash page through navigation, as a JSON string.
    /// </summary>
    public class SplashPageNavArgs
    {
        public SplashPageLogin LoginArgs { get; set; }
        public bool ResumeAutoTest { get; set; }

        public SplashPageNavArgs()
        {
        }

        public SplashPageNavArgs(SplashPageLogin loginArgs)
        {
            LoginArgs = loginArgs;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static SplashPageNavArgs Deserialize(string args)
        {
            return JsonConvert.DeserializeObject<SplashPageNavArgs>(args);
        }

        public override string ToString()
        {
            return $"LoginArgs:{LoginArgs}, ResumeAutoTest:{ResumeAutoTest}";
        }
    }
}

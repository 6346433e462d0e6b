// Stand-in for the Android side of the app: AndroidJavaClass/AndroidJavaObject reach the app's activity, which here only
// prints each request. As the platform would, it answers a sign-in, a sign-out and a reward video (watched) by sending
// the game its reply message; a purchase is never answered (unpaid), and nothing else is.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // The platform's request and reply numbers (the app's protocol with its activity).
        const int RequestLogin = 3, RequestLogout = 4, RequestRewardVideo = 17;
        const int ReplyLogin = 5, ReplyLogout = 6, ReplyVideoWatched = 8;

        /// <summary>Names a request number in the printed line (the player sets it from the game's protocol).</summary>
        public static Func<int, string> RequestName = n => n.ToString();

        readonly string _className;

        public AndroidJavaObject(string className, params object[] args) { _className = className; }

        public void Call(string methodName, params object[] args)
        {
            string shown = string.Join(", ", args.Select((a, i) => i == 0 && a is int n ? RequestName(n) : a is byte[] b ? "bytes[" + b.Length + "]" : a?.ToString()));
            Engine.Print("platform: " + methodName + "(" + shown + ")");
            if (_className != "currentActivity" || args.Length == 0 || !(args[0] is int type)) return;
            if (type == RequestLogin) Reply(ReplyLogin);
            else if (type == RequestLogout) Reply(ReplyLogout);
            else if (type == RequestRewardVideo) Reply(ReplyVideoWatched);
        }

        static void Reply(int type) => Engine.SendMessage("AdaptManager", "AdaptReceive", type.ToString());

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(fieldName);
            return default;
        }

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

// Stand-in for the few Android (Mono.Android) types that src/RensaRel/Android/Services/ServiceBinder.cs
// uses; the real ones can't be had on these machines. Plain types with no Java or binder behind them:
// a service bound in the same process is simply handed over as an object.

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject
    {
    }
}

namespace Android.Runtime
{
    public interface IJavaObject
    {
    }
}

namespace Android.OS
{
    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }
}

namespace Android.Content
{
    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
        }
    }

    public interface IServiceConnection : Android.Runtime.IJavaObject
    {
        void OnServiceConnected(ComponentName name, Android.OS.IBinder service);

        void OnServiceDisconnected(ComponentName name);
    }
}

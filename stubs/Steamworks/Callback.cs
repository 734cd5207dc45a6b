// Stand-in for Steamworks.NET's Callback<T>: handlers registered here get what SteamAPI.RunCallbacks delivers; not Steam.
namespace Steamworks
{
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate handler;

        private Callback(DispatchDelegate handler)
        {
            this.handler = handler;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            // Stays registered until SteamStandIn.Reset, whereas Steamworks.NET's Callback can
            // also be unregistered.
            SteamStandIn.Register(callback);
            return callback;
        }

        internal void Dispatch(T param)
        {
            handler?.Invoke(param);
        }
    }
}

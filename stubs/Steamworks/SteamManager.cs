// Stand-in for the SteamManager script of the Steamworks.NET sample: starts the Steam stand-in and runs its callbacks each frame.
using Steamworks;

public class SteamManager : UnityEngine.MonoBehaviour
{
    /// <summary>True once Awake started SteamAPI, until OnDestroy shuts it down.</summary>
    public static bool Initialized { get; internal set; }

    private void Awake()
    {
        Initialized = SteamAPI.Init();
    }

    private void Update()
    {
        if (Initialized)
        {
            SteamAPI.RunCallbacks();
        }
    }

    private void OnDestroy()
    {
        if (Initialized)
        {
            SteamAPI.Shutdown();
            Initialized = false;
        }
    }
}

// Stand-in for the SteamManager component (the Steamworks start-up holder) with no Steam client, written for this project's callers.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    // Steam is the store that vouches for the copy; with no Steam client nothing here makes this true.
    public static bool Initialized { get; private set; }

    // For tests only: lets a test try the code that lies behind Initialized.
    public static void SetInitializedForTest(bool initialized) { Initialized = initialized; }
}

// Stand-ins for the outside packages and services the scripts call: the on-screen stick
// (MobileControlRig), the rate-us dialog (RateUsManager) and the ad shower (GMHZ_Show). Nothing
// is shown; what would be shown is logged.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class MobileControlRig : MonoBehaviour
    {
        public void Show(bool show) { gameObject.SetActive(show); }
    }
}

namespace AppAdvisory.VSRATE
{
    public static class RateUsManager
    {
        public static void ShowRateUsMessage() { Debug.Log("Rate us: asked"); }
    }
}

public class GMHZ_Show : MonoBehaviour
{
    public static GMHZ_Show Instance;
    public bool show_on_timer;

    void Awake()
    {
        Instance = this;
    }

    public void ShowNow()
    {
        Debug.Log("Ad: would show now");
    }
}

// Stand-in for the studio's NorvarioSDK: a MonoBehaviour singleton on its own GameObject "NorvarioSDK" (AdUtil adds
// itself there); Init keeps the root canvas and the channel (SdkType), OnExit quits the application.
using UnityEngine;

public enum IAPTYPE { OPPO, VIVO }

public class NorvarioSDK : MonoBehaviour
{
    static NorvarioSDK s_Instance;
    static IAPTYPE s_SdkType;
    public Canvas m_RootCanvas;
    public bool StartNetWorkCheck { get; set; }

    public static NorvarioSDK Instance
    {
        get
        {
            if (s_Instance == null) s_Instance = new GameObject("NorvarioSDK").AddComponent<NorvarioSDK>();
            return s_Instance;
        }
    }

    public static IAPTYPE SdkType() => s_SdkType;

    public void Init(Canvas rootCanvas, IAPTYPE sdkType, bool isDebug)
    {
        m_RootCanvas = rootCanvas;
        s_SdkType = sdkType;
    }

    public void OnExit() => Application.Quit();
}

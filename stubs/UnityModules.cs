// Stand-ins for Unity's UI and scene modules, Unity Ads (always ready, plays to the end) and TextMeshPro.
namespace UnityEngine.UI
{
    public class Image : Behaviour { public Color color = Color.white; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { public static void LoadScene(int sceneBuildIndex) => Engine.loading = true; }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public System.Action<ShowResult> resultCallback; }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => true;
        public static void Show(string placementId, ShowOptions options) => options.resultCallback(ShowResult.Finished);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour { public string text; }
}

/*
 * Runs at startup. It picks a quality level from device memory and the screen's longer side, shows
 * a small spinner, and then loads scene index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QualitySetter : MonoBehaviour
{
    void Awake()
    {
        Debug.Log("QualitySetter: Awake()");
        // Memory is in megabytes. For example, 1024 MB on a 1080×1920 screen passes both checks
        // (1024 ≥ 800, 1920 ≥ 1200) and gives high, while 512 MB on the same screen gives medium.
        if (SystemInfo.systemMemorySize < 400 || Mathf.Max(Screen.height, Screen.width) < 800)
        {
            SetQualityLevel("low");
        }
        else if (SystemInfo.systemMemorySize < 800 || Mathf.Max(Screen.height, Screen.width) < 1200)
        {
            SetQualityLevel("medium");
        }
        else
        {
            SetQualityLevel("high");
        }

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        Handheld.StartActivityIndicator();

        Debug.Log("QualitySetter: SceneManager.LoadScene(1)");
        SceneManager.LoadScene(1);
    }

    private void SetQualityLevel(string _level)
    {
        Debug.Log("QualitySetter: SetQualityLevel(" + _level + ")");
        for (int i = 0; i < QualitySettings.names.Length; ++i)
        {
            // Names must match exactly; if none matches, the quality level stays as it was.
            if (_level.CompareTo(QualitySettings.names[i]) == 0)
            {
                QualitySettings.SetQualityLevel(i);
                break;
            }
        }
    }
}

/*
 * A mission panel that shows the task text and a "now/req" progress line, such as 3/10, or a blank
 * line when req is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionBox : MonoBehaviour
{
    public Text task;
    public Text progress;

    public void SetText(string text)
    {
        task.text = text;
    }

    public void SetProgress(int now, int req)
    {
        if (req == 0)
        {
            progress.text = string.Empty;
        }
        else
        {
            progress.text = string.Format("{0}/{1}", now.ToString(), req.ToString());
        }
    }

    public void HideProgress()
    {
        progress.text = string.Empty;
    }
}

using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// A message on screen that hides again after show_time seconds.
/// </summary>
public class PopupInfo : MonoBehaviour
{
    public Text text;
    public float show_time = 3;

    public void Show(string message)
    {
        gameObject.SetActive(true);
        text.text = message;
        // A new message gets its own time.
        StopCoroutine("cr_Hide");
        StartCoroutine("cr_Hide");
    }

    IEnumerator cr_Hide()
    {
        yield return new WaitForSeconds(show_time);
        gameObject.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// Trigger that shows the lose screen and pauses the game when the player enters it.
/// </summary>
public class LoseTrigger : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            MainConroller.Instance.lose_screen.SetActive(true);
            MainConroller.Instance.Pause();
        }
    }
}

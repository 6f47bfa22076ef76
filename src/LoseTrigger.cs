using UnityEngine;

/// <summary>
/// Trigger that checks for the "Player" tag only.
/// </summary>
public class LoseTrigger : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
        }
    }
}

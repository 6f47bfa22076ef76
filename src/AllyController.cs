using UnityEngine;

/// <summary>
/// The player's companions.
/// </summary>
public class AllyController : MonoBehaviour
{
    public static AllyController Instance;

    public void Init()
    {
        Instance = this;
    }
}

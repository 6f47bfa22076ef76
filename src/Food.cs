using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Something the player can eat; Eat missions count it by its keys.
/// </summary>
public class Food : MonoBehaviour, IInterractable
{
    public List<string> task_keys;
}

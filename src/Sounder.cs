using UnityEngine;

/// <summary>
/// Plays the game's sounds by name.
/// </summary>
public class Sounder : MonoBehaviour
{
    public static Sounder Instance;
    public AudioSource[] sounds;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Plays the AudioSource whose object has that name.
    /// </summary>
    public void Play(string name)
    {
        foreach (var sound in sounds)
        {
            if (sound.name == name) sound.Play();
        }
    }
}

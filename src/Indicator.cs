/*
 * A UI meter: Value drives the image's fill amount, and Panic sets the animator's "LOW" bool.
 */
using UnityEngine;
using UnityEngine.UI;

public class Indicator : MonoBehaviour
{
    public Image fill;
    public Animator anim;
    float value;
    bool panic = false;

    public float Value
    {
        set
        {
            fill.fillAmount = value;
            this.value = value;
        }
        get
        {
            return value;
        }
    }

    public bool Panic
    {
        set
        {
            // An unchanged value returns early, so the animator only receives actual changes.
            if (panic == value) return;
            anim.SetBool("LOW", value);
            panic = value;            
        }
        get
        {
            return panic;
        }
    }
}

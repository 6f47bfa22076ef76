/*
 * A world-space health bar made of a fill sprite over a back sprite. Init records the fill's
 * starting x-scale. Setting value scales the fill to that fraction and shows both sprites only
 * while the fraction is below 1. Update turns the bar toward the player camera while it is
 * visible, and Show and Hide fade both sprites over anim_time. Init must run before value is set,
 * because the setter uses fill_trans and base_x_scale.
 */
using UnityEngine;
using System.Collections;

public class HealthIndicator : MonoBehaviour
{
    public SpriteRenderer sr_fill;
    public SpriteRenderer sr_back;
    public float anim_time;
    Transform fill_trans;
    /// <summary>
    /// Only x is ever written, so each value change also sets the fill's y and z scale to 1.
    /// </summary>
    Vector3 tmp_vect = Vector3.one;
    float base_x_scale;
    float x_scale;
    bool inited = false;

    public void Init()
    {
        // Later calls return early, so the base scale is read only once, before any value has
        // shrunk the fill.
        if (inited) return;
        fill_trans = sr_fill.transform;
        base_x_scale = fill_trans.localScale.x;
        x_scale = base_x_scale;
        inited = true;
        sr_fill.enabled = false;
        sr_back.enabled = false;
    }

    public float value
    {
        set
        {          
            // For example, a base x-scale of 2 and a value of 0.25 give an x-scale of 0.5.
            x_scale = base_x_scale * value;
            tmp_vect.x = x_scale;
            fill_trans.localScale = tmp_vect;
            // The ratio equals the value just set, so full health (1 or more) hides the bar.
            if ((x_scale / base_x_scale) < 1)
            {
                sr_fill.enabled = true;
                sr_back.enabled = true;
            }
            else
            {
                sr_fill.enabled = false;
                sr_back.enabled = false;
            }
        }
        get
        {
            return x_scale / base_x_scale;
        }
    }

    void Update()
    {
        if (this.value < 1)
        {
            transform.LookAt(PlayerController.Instance.camera.transform);
            // Only the yaw from LookAt is kept, so the bar stays upright while facing the camera.
            transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
        }
    }

    public void Show()
    {        
        StartCoroutine("cr_Show");
    }

    public void Hide()
    {
        StartCoroutine("cr_Hide");
    }

    IEnumerator cr_Show()
    {
        Color col = Color.white;
        float time = 0;
        while (time < anim_time)
        {
            yield return null;
            time += Time.deltaTime;
            // Alpha rises linearly with elapsed time, and on the last step it can slightly exceed
            // 1.
            col.a = time / anim_time;
            sr_back.color = col;
            sr_fill.color = col;
        }
    }

    IEnumerator cr_Hide()
    {
        Color col = Color.white;
        float time = anim_time;
        while (time > 0)
        {
            yield return null;
            time -= Time.deltaTime;
            // Alpha falls from near 1 toward 0, and on the last step it can dip slightly below 0.
            col.a = time / anim_time;
            sr_back.color = col;
            sr_fill.color = col;
        }
    }
}

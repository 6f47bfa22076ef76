/*
 * A floating text popup handed out by the MonoPull "Popup" group. Show places it, sets its text
 * and color, and starts a coroutine that turns it toward the camera, drifts it upward at speed,
 * fades it out over the last fade_time seconds and then returns it to the pool.
 */
using UnityEngine;
using System.Collections;

public class InGamePopup : MonoBehaviour
{
    public TextMesh text;
    public float TTL;
    public float speed;
    Color color;
    float special_ttl;
    public float fade_time = 1.0f;

    public void Show(Vector3 point, Color col, string val, float ttl = 0)
    {
        gameObject.SetActive(true);
        transform.position = point;
        text.color = col;
        text.text = val;
        color = col;
        // A ttl of 0 means the default TTL is used.
        special_ttl = (ttl == 0) ? TTL : ttl;
        StartCoroutine("cr_Flash");
        text.GetComponent<Renderer>().sortingOrder = 10;
    }    

    IEnumerator cr_Flash()
    {
        float t = 0;
        Color col = color;
        while (t < special_ttl)
        {
            yield return null;
            transform.LookAt(PlayerController.Instance.camera.transform);
            transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y + 180, 0);
            t += Time.deltaTime;
            transform.Translate(0, speed * Time.deltaTime, 0);
            // For example, with special_ttl 3 and fade_time 1, alpha stays 1 until t reaches 2 and
            // then falls linearly to 0 at t equal to 3.
            col.a = (t < special_ttl - fade_time) ? 1 : (special_ttl - t) / fade_time;
            text.color = col;
        }
        MonoPull.Instance.Return(gameObject, "Popup");
    }
}

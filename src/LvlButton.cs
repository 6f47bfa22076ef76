/*
 * A level-select button. Set numbers and labels it, then adds a click listener that stores its
 * level in StaticData.MissionLevel before calling the given load action. The position, Width and
 * Heigth accessors work through a RectTransform that is fetched once and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class LvlButton : MonoBehaviour
{
	public Text lvlText;
	public Button btn;
    public Image imageLock;

    public int lvl = 1;
    private RectTransform myTransform;

    public RectTransform MyTransform
    {
        get
        {
            if (myTransform == null)
            {
                myTransform = GetComponent<RectTransform>();
            }

            return myTransform;
        }
    }

    public Vector3 position
    {
        get
        {
            return MyTransform.anchoredPosition3D;
        }
        set
        {
            MyTransform.anchoredPosition3D = value;
        }
    }

    public float Width
    {
        get
        {
            return MyTransform.sizeDelta.x;
        }
    }

    public float Heigth
    {
        get
        {
            return MyTransform.sizeDelta.y;
        }
    }

    public void Set(int level, System.Action LoadLevel)
    {
        lvl = level;
        // Both fields are fetched here, replacing whatever was assigned in the inspector.
        btn = GetComponent<Button>();
        lvlText = GetComponentInChildren<Text>();

        btn.name = lvl.ToString();
        lvlText.text = lvl.ToString();

        // The lambda reads the lvl field at click time, and each Set call adds one more listener.
        btn.onClick.AddListener(() => {
            StaticData.MissionLevel = lvl;
            LoadLevel();
        });

    }
}

/*
 * Shows one stat's upgrade progress and price. At exactly 1 the button is disabled and the label
 * reads FULL; below that the button is switched on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem : MonoBehaviour 
{
    public Slider slider;
    public Text price_label;
    public GameObject button;

    public void SetValue(float percentage, int price)
    {
        if (percentage == 1f)
        {
            button.GetComponent<Button>().interactable = false;
        }
        else
        {
            button.SetActive(true);
        }

        slider.value = percentage;
        price_label.text = price.ToString();
        if (percentage == 1f)
        {
            price_label.text = "FULL";
        }
    }
}

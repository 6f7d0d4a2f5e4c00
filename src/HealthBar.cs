/*
 * Slider bar used for health, heat and reload progress. Its fill color is the gradient sampled at
 * the slider's normalized value.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public Slider slider;
    public Gradient gradient;
    public Image fill;
    public void SetMaxHeath(float value)
    {
        slider.maxValue = value;
        slider.value = value;

        fill.color = gradient.Evaluate(1f);
    }
    public void SetHealth(float health)
    {
        slider.value = health;
        fill.color = gradient.Evaluate(slider.normalizedValue);
    }

    public void ToggleShow(bool toggle)
    {
        this.gameObject.SetActive(toggle);
    }
}

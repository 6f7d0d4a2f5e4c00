/*
 * Shows an integer on a TextMeshPro UI label; PlayerShoot uses it for the ammo count.
 */
using UnityEngine;
using TMPro;

public class ScoreText : MonoBehaviour
{
    public TextMeshProUGUI text;

    public void SetValue(int value)
    {
        text.text = value.ToString();
    }
}

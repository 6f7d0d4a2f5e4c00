// Stand-in for Unity UI (UnityEngine.UI): the Slider and the Image that HealthBar drives. It draws nothing.
namespace UnityEngine.UI
{
    /// <summary>The value is kept between minValue and maxValue.</summary>
    public class Slider : MonoBehaviour
    {
        public float minValue, maxValue = 1;
        float current;

        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, minValue, maxValue);
        }

        public float normalizedValue => maxValue == minValue ? 0 : (current - minValue) / (maxValue - minValue);
    }

    public class Image : MonoBehaviour
    {
        public Color color;
    }
}

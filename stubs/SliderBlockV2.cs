// Stand-in for the UI kit's slider block: a raw value and the event raised when it changes.
using UnityEngine;
using UnityEngine.Events;

namespace VirtualisDevelopment.Parameters
{
    public class SliderBlockV2 : MonoBehaviour
    {
        [SerializeField] float rawValue;

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float RawValue
        {
            get => rawValue;
            set { if (rawValue != value) { rawValue = value; onValueChanged.Invoke(value); } }
        }
    }
}

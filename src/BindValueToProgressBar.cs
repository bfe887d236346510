/*
 * Each frame copies the value read through a PropertyReference into the sibling UISlider, cast to
 * float.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class BindValueToProgressBar : MonoBehaviour
{
    public PropertyReference source;
    private UISlider slider;

    private void Start()
    {
        this.slider = this.GetComponent<UISlider>();
    }

    private void Update()
    {
        this.slider.value = (float) this.source.Get();
    }
}

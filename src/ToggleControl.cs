/*
 * UpdateToggles copies the colours of the second listed toggle onto MinimalToggle. When no toggle
 * in the list is on, it turns MinimalToggle on and gives it a light grey normal colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleControl : MonoBehaviour
{
    [SerializeField] private Toggle MinimalToggle;
    [SerializeField] private System.Collections.Generic.List<Toggle> toggles;

    public void UpdateToggles(){
        bool areAllTogglesOff = true;

        // Needs at least two toggles in the list.
        MinimalToggle.colors = toggles[1].colors;

        foreach (Toggle toggle in toggles){
            if (toggle.isOn){
                areAllTogglesOff = false;
            }
        }
        
        if (areAllTogglesOff){
            MinimalToggle.isOn = true;
            // ColorBlock is a struct, so it is edited as a copy and assigned back.
            ColorBlock turnedColorBlock = MinimalToggle.colors;
            turnedColorBlock.normalColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f);
            MinimalToggle.colors = turnedColorBlock;
        }
    }
}

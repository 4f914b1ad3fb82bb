/*
 * Switches lists of selectables, fill images and texts between an interactable look and a disabled
 * look. The Interactable setter reapplies state only when the value differs. OnValidate reapplies
 * it whenever inspector values change, so color edits show at once. Null entries in every list are
 * skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEnabler : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Should the elements be interactable?")]
    private bool _interactable = true;

    public bool Interactable
    {
        get => _interactable;
        set
        {
            // Assigning the current value returns early, so colors changed elsewhere are left
            // alone.
            if (_interactable == value)
            {
                return;
            }
            
            _interactable = value;
            InteractableChanged();
        }
    }

    /// <summary>
    /// Both branches walk the same three lists and differ only in the interactable flag and the
    /// colors they assign.
    /// </summary>
    private void InteractableChanged()
    {
        if (_interactable)
        {
            foreach (var selectable in selectables)
            {
                if(selectable == null)
                {
                    continue;
                }
                
                selectable.interactable = true;
            }

            foreach (var fillImage in fillImages)
            {
                if(fillImage == null)
                {
                    continue;
                }
                
                fillImage.color = fillColor;
            }
            
            foreach (var text in texts)
            {
                if(text == null)
                {
                    continue;
                }
                
                text.color = textColor;
            }
        }
        else
        {
            foreach (var t in selectables)
            {
                if(t == null)
                {
                    continue;
                }
                
                t.interactable = false;
            }
            
            foreach (var fillImage in fillImages)
            {
                if(fillImage == null)
                {
                    continue;
                }
                
                fillImage.color = fillColorDisabled;
            }
            
            foreach (var text in texts)
            {
                if(text == null)
                {
                    continue;
                }
                
                text.color = textColorDisabled;
            }
        }
    }

    /// <summary>
    /// The editor calls this when the script loads or a serialized value changes, so the lists
    /// match the stored flag without entering play mode.
    /// </summary>
    private void OnValidate() =>
        InteractableChanged();

    [SerializeField]
    [Tooltip("The Selectables to enable/disable")]
    public List<Selectable> selectables = new();

    [SerializeField]
    [Tooltip("Image used to do the fill")]
    public List<Image> fillImages = new();
    
    /// <summary>
    /// The default enabled fill is cyan (0, 232, 232) and the disabled fill is mid grey.
    /// </summary>
    [SerializeField]
    [Tooltip("The normal fill color")]
    public Color fillColor = new Color32(0, 232, 232, 255);
    
    [SerializeField]
    [Tooltip("The non-interactable fill color")]
    public Color fillColorDisabled = new Color32(156, 156, 156, 255);

    [SerializeField]
    [Tooltip("Texts elements to disable")]
    public List<Text> texts = new();

    [SerializeField]
    [Tooltip("The normal text color")]
    public Color textColor = Color.white;
    
    /// <summary>
    /// Disabled text is a light grey, close to the white used when enabled.
    /// </summary>
    [SerializeField]
    [Tooltip("The non-interactable text color")]
    public Color textColorDisabled = new Color32(225, 225, 225, 255);
}

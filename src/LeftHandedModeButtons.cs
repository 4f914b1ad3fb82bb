using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeftHandedModeButtons : MonoBehaviour
{
    [SerializeField]
    private List<Button> ButtonList;

    [SerializeField]
    private Button currentlyActiveButton;

    [SerializeField]
    private Color activatedButtonColor;
    [SerializeField]
    private Color deactivatedButtonColor;

    /// <summary>
    /// Called by unity on object initialization
    /// </summary>
    private void Start()
    {
        // Index 1 is selected at start, so the list needs at least two buttons.
        SetButtonActive(1);
    }

    /// <summary>
    /// Allow the user to select an index of a button and change the others behaviours and visual
    /// </summary>
    /// <param name="buttonIndex"></param>
    public void SetButtonActive(int buttonIndex)
    {
        // The previous button is dimmed before the new one is set; with the same index, the button
        // is dimmed and then lit again.
        Deactivate(currentlyActiveButton);
        currentlyActiveButton = ButtonList[buttonIndex];
        Activate(ButtonList[buttonIndex]);
    }

    /// <summary>
    /// Activate the button in parameters
    /// </summary>
    /// <param name="buttonToActivate"></param>
    private void Activate(Button buttonToActivate)
    {
        // ColorBlock is a struct, so the copy has to be assigned back for the change to take
        // effect.
        ColorBlock colors = buttonToActivate.colors;

        colors.normalColor = activatedButtonColor;
        colors.highlightedColor = activatedButtonColor;

        buttonToActivate.colors = colors;

    }

    /// <summary>
    /// deactivate the button in parameters
    /// </summary>
    /// <param name="buttonToActivate"></param>
    private void Deactivate(Button buttonToActivate)
    {
        // Only the normal and highlighted colours change; the pressed and disabled colours stay as
        // they were.
        ColorBlock colors = buttonToActivate.colors;

        colors.normalColor = deactivatedButtonColor;
        colors.highlightedColor = deactivatedButtonColor;

        buttonToActivate.colors = colors;
    }
}

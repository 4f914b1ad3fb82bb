/*
 * Keeps one button of a list highlighted as the chosen difficulty. Selecting a button recolors the
 * previous and the new one and stores the button's list index as the difficulty in Variables. It
 * then tells UIManager to unselect all presets.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyToggleBlockButton : MonoBehaviour
{
    [SerializeField] private List<Button> ButtonList;

    [SerializeField] private Button currentlyActiveButton;

    [SerializeField] private Color activatedButtonColor;

    [SerializeField] private Color deactivatedButtonColor;

    private static DifficultyToggleBlockButton _instance;
    public static DifficultyToggleBlockButton Instance { get { return _instance; } }
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }

    void Start()
    {
        // The first button starts out selected, and false marks this call as not coming from a
        // click.
        ButtonActiveBehavior(0, false);
    }


    public void ActiveButtonFromClick(int buttonIndex)
    {
        ButtonActiveBehavior(buttonIndex, true);
    }

    /// <summary>
    /// buttonIndex must lie within ButtonList, and currentlyActiveButton must already be set, since
    /// it is recolored first. Selecting the button that is already active deactivates and then
    /// reactivates it, so it stays highlighted.
    /// </summary>
    public void ButtonActiveBehavior(int buttonIndex, bool isCalledFromClick)
    {
        Deactivate(currentlyActiveButton);
        currentlyActiveButton = ButtonList[buttonIndex];
        Activate(ButtonList[buttonIndex]);
        Variables.Instance.SetShapeDifficultyAsked(buttonIndex);
        UIManager.Instance.UnselectAllPreset(isCalledFromClick);
    }

    public void Activate(Button buttonToActivate)
    {
        buttonToActivate.GetComponent<Image>().color = activatedButtonColor;
    }

    public void Deactivate(Button buttonToActivate)
    {
        buttonToActivate.GetComponent<Image>().color = deactivatedButtonColor;
    }
}

/*
 * Fills a dropdown with saved shape names and, when the button is clicked, loads the selected one.
 * Loading records the name, resets the session and the feedback of both matrices, reads the save
 * file, extracts that shape and draws it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadShapeButton : MonoBehaviour 
{
    [SerializeField] private Button Button;
    [SerializeField] private Dropdown Dropdown;

    void Start() {
        Button.onClick.AddListener(()=>{
            // An empty dropdown makes the click a no-op, since indexing options would fail.
            if(Dropdown.options.Count > 0){
                this.LoadShape();
            }
        });
    }

    public void UpdateSavedShapes(List<string> ShapeNames) {
        this.EmptyOptions();
        foreach (string item in ShapeNames)
        {
            Dropdown.options.Add(new Dropdown.OptionData(item));
        }
    }

    public void EmptyOptions() {
        while (Dropdown.options.Count > 0)
        {
            Dropdown.options.RemoveAt(0);            
        }
    }

    private void LoadShape() 
    {
        Variables.Instance.SetLoadedShapeName(Dropdown.options[Dropdown.value].text);
        ExerciceManager.Instance.ResetSession();
        MatricesManager.CanvasMatrix.DefaultFeedback(true);   
        MatricesManager.ModelMatrix.DefaultFeedback(true);        
        ShapeParser.Instance.LoadFile(ShapeParser.Instance.GetSavePath());
        // The shape name is read back from Variables here, so SetLoadedShapeName must run first.
        ShapeParser.Instance.LoadShapeFromBuffer(Variables.Instance.GetLoadedShapeName());
        ShapeParser.Instance.DrawParsedShape();   
        ExerciceManager.Instance.ResetSession();
    }
}

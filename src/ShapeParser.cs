/*
 * Singleton that saves the canvas drawing as one JSON line appended to SavedShapes.json in
 * StreamingAssets, and draws saved shapes back on the model grid. Names are read in Start and
 * sorted into buckets by a difficulty field. Loading takes three steps: LoadFile fills a text
 * buffer, LoadShapeFromBuffer picks a shape by name, and DrawParsedShape rebuilds both matrices
 * and draws the links.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class ShapeParser : MonoBehaviour
{
    private static ShapeParser _instance;

    Shape linksToParse;
    Shape linksToDraw;

    string loadedShapes;

    /// <summary>
    /// Serialized, but Start replaces it with the StreamingAssets path.
    /// </summary>
    [SerializeField] private string savefilepath;

    List<string> allShapeNames;
    List<string> easyShapeNames;
    List<string> mediumShapeNames;
    List<string> hardShapeNames;

    public static ShapeParser Instance { get => _instance; }

    private void Awake()
    {
        if (_instance == null) _instance = this;
        if (_instance != this) Destroy(transform.gameObject);
    }

    internal string GetSavePath()
    {
        return savefilepath;
    }

    void Start()
    {
        savefilepath = Application.streamingAssetsPath + "/SavedShapes.json";
        allShapeNames = new List<string>();
        easyShapeNames = new List<string>();
        mediumShapeNames = new List<string>();
        hardShapeNames = new List<string>();
        LoadNamesFromFile();
        Debug.Log(savefilepath);
    }

    public void SaveDrawnShape(string shapeName)
    {
        // Null, empty or already-known names are ignored without any message. A saved shape has an
        // empty difficulty, so on later loads it appears only in the full name list.
        if (shapeName != null && shapeName != "" && !allShapeNames.Contains(shapeName))
        {
            linksToParse.name = shapeName;
            linksToParse.difficulty = "";
            HashSet<Coordinates.Coordinates> verts = new HashSet<Coordinates.Coordinates>();
            linksToParse.links = new string[LinkManager.Instance.GetLinks(true).Count];
            int i = 0;
            foreach (Link link in LinkManager.Instance.GetLinks(true))
            {
                linksToParse.links[i] = link.ToString();
                i++;
                verts.Add(link.GetSource());
                verts.Add(link.GetTarget());
            }

            // Stored so that DrawParsedShape can rebuild the grid at the same size, which keeps
            // the saved coordinates at the right indices.
            linksToParse.vertexAmountPerDimension = MatricesManager.Instance.VertexAmountPerDimension.ToString();

            string json = JsonUtility.ToJson(linksToParse);
            // Both loaders split the text on '\n' and parse only lines that start with "{", so
            // each shape must end its own line.
            json += "\n";
            File.AppendAllText(savefilepath, json);
            linksToParse = default;

            allShapeNames.Add(shapeName);
            UpdateShapeOptions("LoadShapeButton");
        }
    }

    public void LoadFile(string filename)
    {
        // A missing file leaves the buffer null, which both loaders treat as no shapes.
        loadedShapes = File.Exists(filename) ? File.ReadAllText(filename) : null;
    }

    public void LoadShapeFromBuffer(string shapename)
    {
        if (loadedShapes != null)
        {
            // Keeps the first line whose name matches. If none matches, linksToDraw keeps the
            // shape chosen before.
            for (int i = 0; i < loadedShapes.Split('\n').Length; i++)
            {
                if (loadedShapes.Split('\n')[i].StartsWith("{"))
                {
                    Shape shape = JsonUtility.FromJson<Shape>(loadedShapes.Split('\n')[i]);
                    if (shape.name == shapename)
                    {
                        linksToDraw = shape;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing until a shape with links has been chosen. It resets the canvas rotation and
    /// scale, clears all edges, and reloads both matrices at the saved count per side while keeping
    /// the grid size. Each link is then drawn on the model grid as a tube and also registered
    /// through AddEdge, with a null controller name.
    /// </summary>
    public void DrawParsedShape()
    {
        if (linksToDraw.links != null)
        {
            
            MatricesManager.CanvasMatrix.transform.rotation = Quaternion.Euler(Vector3.zero);
            MatricesManager.CanvasMatrix.transform.localScale = Vector3.one;

            EdgesManager.Instance.RemoveAllEdge();

            // uint.Parse throws if the stored count is not a plain number.
            MatricesManager.Instance.ReloadMatricesWithNewSpecs(uint.Parse(linksToDraw.vertexAmountPerDimension), MatricesManager.Instance.gridSize);
            
            foreach (string link in linksToDraw.links)
            {
                Coordinates.Coordinates source = Link.StringToLink(link).GetSource();
                Coordinates.Coordinates target = Link.StringToLink(link).GetTarget();

                EdgesManager.Instance.CreateEdgeTubeBetween(MatricesManager.ModelMatrix.GetSceneVertices()[MatricesManager.ModelMatrix.CoordToIndice(source)], MatricesManager.ModelMatrix.GetSceneVertices()[MatricesManager.ModelMatrix.CoordToIndice(target)], null, false);
                EdgesManager.Instance.AddEdge(source, target, null, false);
            }
            MatricesManager.ModelMatrix.DefaultFeedback(true);
            MatricesManager.CanvasMatrix.DefaultFeedback(true);

            // Marks the first link's source on both grids as the starting vertex; a shape saved
            // with no link has none.
            if (linksToDraw.links.Length > 0)
            {
                MatricesManager.ModelMatrix.GetSceneVertices()[MatricesManager.ModelMatrix.CoordToIndice(Link.StringToLink(linksToDraw.links[0]).GetSource())].GetComponent<VertexBehavior>().Mark();
                MatricesManager.CanvasMatrix.GetSceneVertices()[MatricesManager.CanvasMatrix.CoordToIndice(Link.StringToLink(linksToDraw.links[0]).GetSource())].GetComponent<VertexBehavior>().Mark();
            }
        }
    }

    private void UpdateShapeOptions(string buttonName)
    {
        // GameObject.Find returns only active objects, so a button with this name must be active
        // when a shape is saved.
        GameObject.Find(buttonName).GetComponent<LoadShapeButton>().UpdateSavedShapes(allShapeNames);
    }

    /// <summary>
    /// Appends without clearing, so it runs only while the lists are empty: in Start, or from
    /// GetNameList when no names are known.
    /// </summary>
    private void LoadNamesFromFile()
    {
        LoadFile(savefilepath);
        if (loadedShapes != null)
        {
            for (int i = 0; i < loadedShapes.Split('\n').Length; i++)
            {
                if (loadedShapes.Split('\n')[i].StartsWith("{"))
                {
                    Shape shape = JsonUtility.FromJson<Shape>(loadedShapes.Split('\n')[i]);
                    if (shape.difficulty == "easy")
                    {
                        easyShapeNames.Add(shape.name);
                    }
                    else if (shape.difficulty == "medium")
                    {
                        mediumShapeNames.Add(shape.name);
                    }
                    else if (shape.difficulty == "hard")
                    {
                        hardShapeNames.Add(shape.name);
                    }
                    allShapeNames.Add(shape.name);
                    
                }
            }
        }
    }

    /// <summary>
    /// "easy", "medium" and "hard" return that bucket; null, empty or any other string returns all
    /// names. The lists returned are the live fields.
    /// </summary>
    public List<string> GetNameList(string askedDifficulty="")
    {
        if (allShapeNames.Count == 0)
        {
            LoadNamesFromFile();
        }

        if (askedDifficulty != null)
        {
            switch (askedDifficulty)
            {
                case "easy":
                    return easyShapeNames;
                case "medium":
                    return mediumShapeNames;
                case "hard":
                    return hardShapeNames;
                default:
                    break;
            };
        }
        return allShapeNames;

    }
}

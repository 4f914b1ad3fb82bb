using System;

/// <summary>
/// One shape as stored on a line of SavedShapes.json: its links are "x;y;z-x;y;z" strings.
/// </summary>
[Serializable]
public struct Shape
{
    public string name;
    public string difficulty;
    public string[] links;
    public string vertexAmountPerDimension;
}

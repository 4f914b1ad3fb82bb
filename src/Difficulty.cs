/// <summary>
/// Shape difficulty. The values are the difficulty button indices 0 to 2, and ToString() gives the
/// "difficulty" strings stored in SavedShapes.json.
/// </summary>
public enum Difficulty
{
    easy,
    medium,
    hard
}

using UnityEngine;

public class VectorUtilities
{
    /// <summary>
    /// Give the projection of a vertex on an edge.
    /// </summary>
    /// <param name="source">The source edge's vertex.</param>
    /// <param name="target">The target edge's vertex.</param>
    /// <param name="vertexToProject">The vertex to project.</param>
    /// <returns>The Vector3 containing the projected vertex's position.</returns>
    public static Vector3 ProjectedVertexOnEdge(Vector3 source, Vector3 target, Vector3 vertexToProject)
    {
        Vector3 AC;
        Vector3 AB = target - source;

        // The dot product divided by |AB|² gives the fraction of AB covered. For example,
        // A=(0,0,0), B=(2,0,0) and P=(1,5,0) give 0.5·AB = (1,0,0).
        Vector3 AI = (Vector3.Dot(vertexToProject - source, AB) / (AB.magnitude * AB.magnitude)) * AB;

        AC = AI + source;
        if (!IsCBetweenAB(source, target, AC))
        {
            // A projection at or before the source gives a non-positive dot product with AB.
            if (Vector3.Dot(AB, AI) <= 0)
            {
                AC = source;
            }
            else
            {
                AC = target;
            }
        }
        return AC;

    }

    /// <summary>
    /// Check if the position of a vertex is between two other vertices (like of "on an edge").
    /// </summary>
    /// <param name="A">The source edge's vertex.</param>
    /// <param name="B">The target edge's vertex.</param>
    /// <param name="C">The edge to compare.</param>
    /// <returns>True if A and B frame C, False elsewhile.</returns>
    public static bool IsCBetweenAB(Vector3 A, Vector3 B, Vector3 C)
    {
        Vector3 VectorAB = (B - A).normalized;
        Vector3 VectorBC = (C - B).normalized;

        float dotABBC = Vector3.Dot(VectorAB, VectorBC);

        if (dotABBC < 0)
        {
            Vector3 VectorBA = (A - B).normalized;
            Vector3 VectorAC = (C - A).normalized;

            float dotBAAC = Vector3.Dot(VectorBA, VectorAC);

            return dotBAAC < 0;
        }
        else
        {
            return false;
        }
    }
}

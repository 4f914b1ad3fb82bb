using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lexicographic order on x, then y, then z.
/// </summary>
public class CoordinatesComparer : IComparer<Coordinates.Coordinates>{

	public int Compare(Coordinates.Coordinates v1, Coordinates.Coordinates v2)
    {
        int x1 = v1.x;
        int x2 = v2.x;
        if (x1>x2)
        {
            return 1;
        }
        else if(x1<x2)
        {
            return -1;
        }
        else
        {
            int y1 = v1.y;
            int y2 = v2.y;
            if (y1 > y2)
            {
                return 1;
            }
            else if(y1<y2)
            {
                return -1;
            }
            else
            {
                int z1 = v1.z;
                int z2 = v2.z;
                if (z1 > z2)
                {
                    return 1;
                }
                else if (z1 < z2)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }

        }
    }
}

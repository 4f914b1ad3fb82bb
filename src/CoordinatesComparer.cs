/*
 * Orders Coordinates lexicographically by x, then y, then z, returning -1, 0 or 1;
 * Coordinates.Equals treats a 0 result as equal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoordinatesComparer : IComparer<Coordinates.Coordinates>{

	public int Compare(Coordinates.Coordinates v1, Coordinates.Coordinates v2)
    {
        if (v1.x>v2.x)
        {
            return 1;
        }
        else if(v1.x<v2.x)
        {
            return -1;
        }
        else
        {
            if (v1.y > v2.y)
            {
                return 1;
            }
            else if(v1.y<v2.y)
            {
                return -1;
            }
            else
            {
                // Only reached when x and y match, so z alone decides; for example, (2,3,1)
                // against (2,3,4) returns -1.
                if (v1.z > v2.z)
                {
                    return 1;
                }
                else if (v1.z < v2.z)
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

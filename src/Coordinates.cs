/*
 * Integer 3D point with per-component arithmetic, value equality and conversions to Unity vectors.
 * Its ordering is lexicographic (x, then y, then z), matching CoordinatesComparer.
 */
using UnityEngine;

namespace Coordinates;

public class Coordinates : System.IEquatable<Coordinates>{

	public int x;
	public int y;
	public int z;

	public static Coordinates operator +(Coordinates a, Coordinates b)
    {
        return new Coordinates(a.x + b.x, a.y + b.y, a.z + b.z);
    }

	/// <summary>
	/// Multiplies per component rather than forming a dot or cross product: (1,2,3) * (2,0,-1) =
	/// (2,0,-3).
	/// </summary>
	public static Coordinates operator *(Coordinates a, Coordinates b)
    {
        return new Coordinates(a.x * b.x, a.y * b.y, a.z * b.z);
    }

	public static Coordinates operator -(Coordinates a, Coordinates b)
    {
        return new Coordinates(a.x - b.x, a.y - b.y, a.z - b.z);
    }

	/// <summary>
	/// Reads the fields of both operands, so a null operand throws NullReferenceException.
	/// </summary>
	public static bool operator ==(Coordinates a, Coordinates b)
    {
        return (a.x == b.x && a.y == b.y && a.z == b.z);
    }

	public static bool operator !=(Coordinates a, Coordinates b)
    {
        return (a.x != b.x || a.y != b.y || !(a.z == b.z));
    }

	/// <summary>
	/// x decides first, so (1,9,9) &lt; (2,0,0); y and then z only break ties.
	/// </summary>
	public static bool operator <(Coordinates a, Coordinates b)
    {
		if(a.x < b.x){
			return true;
		}
		else{
			if(a.x == b.x){
				if(a.y < b.y){
					return true;
				}
				else{
					if(a.y == b.y){
						return (a.z < b.z);
					}
					else{
						return false;
					}					
				}
			}
			else{
				return false;
			}
		}
    }

	public static bool operator >(Coordinates a, Coordinates b)
    {
		if(a.x > b.x){
			return true;
		}
		else{
			if(a.x == b.x){
				if(a.y > b.y){
					return true;
				}
				else{
					if(a.y == b.y){
						return (a.z > b.z);
					}
					else{
						return false;
					}					
				}
			}
			else{
				return false;
			}
		}
    }
	

	public Vector3Int CoordinatesToVector3Int()
	{
		return new Vector3Int(x, y, z);
	}
	public Vector3 CoordinatesToVector3()
	{
		return new Vector3(x, y, z);
	}

	public static Vector3Int CoordinatesToVector3Int(Coordinates coord)
	{
		return new Vector3Int(coord.x, coord.y, coord.z);
	}

	public Coordinates(int a, int b, int c){
		x = a;
		y = b;
		z = c;
	}

	public Coordinates(Vector3Int v)
	{
		this.x = v.x;
		this.y = v.y;
		this.z = v.z;
	}

	public Coordinates(Coordinates coordinates)
	{
		this.x = coordinates.x;
		this.y = coordinates.y;
		this.z = coordinates.z;
	}

	/// <summary>
	/// The hash comes from the same three fields equality uses, so equal points hash alike, as
	/// dictionary keys require.
	/// </summary>
	public override int GetHashCode(){
		return (x, y, z).GetHashCode();
	}

	public override bool Equals(object obj){
		// obj is typed object here, so == is a reference check rather than the overloaded
		// operator; an instance of a subclass never equals a base instance.
		if(obj == null || !GetType().Equals(obj.GetType()))
			return false;

		else{
			return Equals((Coordinates) obj);
		}
	}

	public bool Equals(Coordinates coord){
		return new CoordinatesComparer().Compare(this, coord) == 0;
	}

	public override string ToString()
	{
		// For example, (1,-2,3) becomes "1;-2;3".
		return x.ToString()+";"+y.ToString()+";"+z.ToString();
	}

	/// <summary>
	/// Absolute gap on each axis: (1,5,2) against (4,3,2) gives (3,2,0).
	/// </summary>
	public Coordinates DistancePerDimension(Coordinates otherCoord)
	{
		return new Coordinates(Mathf.Abs(x - otherCoord.x), Mathf.Abs(y - otherCoord.y), Mathf.Abs(z - otherCoord.z));
		
	}

	


}

/*
 * Converts between Directions flags and vectors on the x-z plane, with Up as +z and Right as +x;
 * BasicUserInput passes stick vectors through VectorToDirectionStrict.
 */
using UnityEngine;


public class DirectionUtilities
{
	public static Directions GetOpposite(Directions direction)
	{
		if (direction == Directions.None)
			return Directions.None;

		// Flags are tested in the order Left, Up, Right, Down, so a combined Left|Up returns only
		// Right.
		if ((direction & Directions.Left) == Directions.Left)
			return Directions.Right;

		if ((direction & Directions.Up) == Directions.Up)
			return Directions.Down;

		if ((direction & Directions.Right) == Directions.Right)
			return Directions.Left;

		if ((direction & Directions.Down) == Directions.Down)
			return Directions.Up;

		return Directions.None;
	}

	// returns a vector with each axis component being 1 or -1 depending on the direction
	public static Vector3 DirectionToVector(Directions direction)
	{
		if (direction == Directions.None)
			return Vector3.zero;

		// Each set flag adds its unit axis, so Left|Up gives (-1,0,1).
		Vector3 vector = Vector3.zero;

		if ((direction & Directions.Left) == Directions.Left)
			vector += Vector3.left;

		if ((direction & Directions.Up) == Directions.Up)
			vector += Vector3.forward;

		if ((direction & Directions.Right) == Directions.Right)
			vector += Vector3.right;

		if ((direction & Directions.Down) == Directions.Down)
			vector += Vector3.back;

		return vector;
	}

	public static Directions VectorToDirection(Vector3 vector, float threshold = 0)
	{
		if (vector.sqrMagnitude < threshold * threshold)
			return Directions.None;

		Directions direction = Directions.None;

		// Each axis counts only if it is strictly past threshold, so (0.5,0,0.05) with threshold
		// 0.1 yields Right alone.
		if (Mathf.Abs(vector.x) > threshold)
		{
			if (vector.x < 0)
				direction |= Directions.Left;
			else
				direction |= Directions.Right;
		}

		if (Mathf.Abs(vector.z) > threshold)
		{
			if (vector.z < 0)
				direction |= Directions.Down;
			else
				direction |= Directions.Up;
		}

		return direction;
	}

	public static Directions VectorToDirectionStrict(Vector3 vector, float threshold = 0f)
	{
		// Unlike VectorToDirection, a magnitude exactly equal to threshold returns None.
		if( vector.sqrMagnitude <= threshold * threshold )
		{
			return Directions.None;
		}

		// Only the larger axis survives, and a tie keeps z; (0.3,0,0.7) becomes (0,0,0.7) and
		// yields Up.
		if( Mathf.Abs( vector.x ) > Mathf.Abs( vector.z ) )
		{
			vector.z = 0;
		}
		else
		{
			vector.x = 0;
		}

		return VectorToDirection( vector, threshold );
	}


	public static bool CheckEqual(Directions a, Directions b)
	{
		return (a == b);
	}
}

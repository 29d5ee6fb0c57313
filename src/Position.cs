/*
 * A grid coordinate value type whose equality compares both fields and whose addition works on
 * each component, e.g. (2,3)+(1,-1)=(3,2).
 */
using UnityEngine;

[System.Serializable]
public struct Position
{
    public int index;
	public int height;

    public Position(int index, int height)
    {
        this.index = index;
		this.height = height;
    }

    public override string ToString() { return string.Format("({0}, {1})", index, height); }


    public override bool Equals(System.Object obj)
    {
		// If parameter is null return false.
		if (obj == null)
		{
			return false;
		}

		// The unboxing cast throws InvalidCastException when obj is not a Position.
		Position p = (Position)obj;
		if((this.index == p.index) && (this.height == p.height))
			return true;
		return false;
    }

    public static bool operator ==(Position positionA, Position positionB) { return positionA.Equals(positionB); }
    public static bool operator !=(Position positionA, Position positionB) { return !positionA.Equals(positionB); }

    public static Position operator +(Position positionA, Position positionB) { return new Position(positionA.index + positionB.index, positionA.height + positionB.height); }


	public override int GetHashCode()
	{
		// Delegates to ValueType's hash, which is what Dictionary uses when Position is a key, as
		// in checkpointValues.
		return base.GetHashCode();
	}

}

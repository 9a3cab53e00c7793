/*
 * A pair of integer board coordinates, with component-wise equality, addition, subtraction, a hash
 * and a text form.
 */
using UnityEngine;

public struct TriangleCoordinate
{
    public int X;
    public int Y;

    public TriangleCoordinate(int x, int y)
    {
        X = x;
        Y = y;
    }

    public Vector2 CartesianCoordinate
    {
        get
        {
            return new Vector2(X, Y);
        }
    }

    public static bool operator ==(TriangleCoordinate t1, TriangleCoordinate t2)
    {
        return t1.X == t2.X && t1.Y == t2.Y;
    }

    public static bool operator !=(TriangleCoordinate t1, TriangleCoordinate t2)
    {
        // True when either component differs.
        return !(t1.X == t2.X) || !(t1.Y == t2.Y);
    }

    public static TriangleCoordinate operator +(TriangleCoordinate a, TriangleCoordinate b)
    {
        return new TriangleCoordinate(a.X + b.X, a.Y + b.Y);
    }

    public static TriangleCoordinate operator -(TriangleCoordinate a, TriangleCoordinate b)
    {
        return new TriangleCoordinate(a.X - b.X, a.Y - b.Y);
    }

    public override int GetHashCode()
    {
        // used to support Set operations
        return X * 1000 + Y;
    }

    public override string ToString()
    {
        // Formats as "(2,5)".
        return "(" + X + "," + Y + ")";
    }
}

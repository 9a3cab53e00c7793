/*
 * An inclusive frame range; TriangleWidget plays StartFrame through EndFrame.
 */
using UnityEngine;

class TriangleAnimationSet
{
    public int StartFrame;
    public int EndFrame;

    public TriangleAnimationSet(int start, int end)
    {
        StartFrame = start;
        EndFrame = end;
    }
}

// Stand-in for the DebugPlus debug-drawing package, written for this project's scripts: draws nothing.
using UnityEngine;

public static class DebugPlus
{
    public static LineDrawing DrawRay(Vector3 start, Vector3 dir)
    {
        return new LineDrawing();
    }

    public struct LineDrawing
    {
        public LineDrawing Color(UnityEngine.Color color)
        {
            return this;
        }
    }
}

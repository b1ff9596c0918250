// Stand-in for the gradient helpers UITextGradient calls: a direction from an angle, a matrix that
// maps a rect's corners to 0..1 along that direction, and the corners of a UI quad in vertex order.
using System;
using UnityEngine;

public static class UIGradientUtils
{
    public struct Matrix2x3
    {
        public float m00, m01, m02, m10, m11, m12;

        public static Vector2 operator *(Matrix2x3 m, Vector2 v) =>
            new Vector2(m.m00 * v.x + m.m01 * v.y + m.m02, m.m10 * v.x + m.m11 * v.y + m.m12);
    }

    /// <summary>Bottom left, top left, top right, bottom right of the unit quad.</summary>
    public static readonly Vector2[] VerticePositions = { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };

    public static Vector2 RotationDir(float angle)
    {
        double rad = angle * Math.PI / 180;
        return new Vector2((float)Math.Cos(rad), (float)Math.Sin(rad));
    }

    /// <summary>y of the product runs from 0 to 1 along dir across the rect; x across it.</summary>
    public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
    {
        float span = Math.Abs(dir.x) * rect.width + Math.Abs(dir.y) * rect.height;
        float cx = rect.x + rect.width / 2, cy = rect.y + rect.height / 2;
        var m = new Matrix2x3 { m10 = dir.x / span, m11 = dir.y / span, m00 = dir.y / span, m01 = -dir.x / span };
        m.m12 = 0.5f - (m.m10 * cx + m.m11 * cy);
        m.m02 = 0.5f - (m.m00 * cx + m.m01 * cy);
        return m;
    }
}

/*
 * Tints each vertex of a UI graphic by blending two colours along a direction set by m_angle,
 * multiplying the existing vertex colour.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Text Gradient")]
public class UITextGradient : BaseMeshEffect
{
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;

    [Range(-180, 180)]
    public float m_angle;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!enabled)
            return;

        var rect = graphic.rectTransform.rect;

        var dir = UIGradientUtils.RotationDir(m_angle);

        var matrix = UIGradientUtils.LocalPositionMatrix(new Rect(0, 0, 1, 1), dir);

        var vertex = default(UIVertex);

        for (var i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref vertex, i);

            // Every group of four vertices reuses the same corner positions, so each glyph quad
            // gets the full gradient.
            var position = UIGradientUtils.VerticePositions[i % 4];
            var localPosition = matrix * position;

            // Color.Lerp clamps y to 0..1: 0 gives m_color2, 1 gives m_color1 and 0.5 an even mix.
            vertex.color *= Color.Lerp(m_color2, m_color1, localPosition.y);

            vh.SetUIVertex(vertex, i);
        }
    }
}

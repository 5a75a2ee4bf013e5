/*
 * A mesh effect that colors UI vertices on a vertical gradient between the lowest and highest
 * vertex of the graphic.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/Gradient")]
	public class Gradient : BaseMeshEffect
	{
		public Color32 topColor = Color.white;
		public Color32 bottomColor = Color.black;
		
		public override void ModifyMesh(VertexHelper helper)
		{
			if (!IsActive() || helper.currentVertCount == 0)
				return;

			List<UIVertex> verts = new List<UIVertex>();
			helper.GetUIVertexStream(verts);

			float bottomY, topY;
			// Both bounds start from the first vertex, so the else-if in the loop can skip the
			// bottom check once a vertex raises the top.
			bottomY = topY = verts[0].position.y;

			for (int i=1;i<verts.Count;i++)
			{
				float y = verts[i].position.y;
				if (y > topY)
					topY = y;
				else if (y < bottomY)
					bottomY = y;
			}

			var height = topY - bottomY;
			UIVertex vertex = new UIVertex();

			for (int i=0;i<helper.currentVertCount;i++)
			{
				helper.PopulateUIVertex(ref vertex, i);
				// The factor is the vertex's height within the bounds. With bottomY -50 and topY
				// 50, a vertex at y 0 gets the color halfway between the two.
				vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / height);
				helper.SetUIVertex(vertex, i);
			}
		}
	}
}

/*
 * Adds an outline-like shadow to a UI graphic's mesh. When the graphic rebuilds, ModifyVertices
 * passes the vertices to ApplyShadow, which places eight tinted copies around the originals, each
 * shifted by the effect distance plus a unit step. The setters store the value and mark the
 * vertices dirty so the mesh is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/CustomShadow", 14)]
	public class CustomShadow : BaseVertexEffect
	{
		// Fields
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField]
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField]
		private bool m_UseGraphicAlpha = true;
		[SerializeField]
		private int m_EffectSize = 1;
		
		// Properties
		public Color effectColor
		{
			get
			{
				return this.m_EffectColor;
			}
			set
			{
				this.m_EffectColor = value;
				Graphic graphic = base.graphic;
				if (graphic != null)
				{
					graphic.SetVerticesDirty();
				}
				
				
			}
		}
		
		public Vector2 effectDistance
		{
			get
			{
				return this.m_EffectDistance;
			}
			set
			{
				// Each axis is clamped to ±600 before the comparison, so (700, -10) is stored as
				// (600, -10); an unchanged value returns without dirtying the mesh.
				if (value.x > 600f)
				{
					value.x = 600f;
				}
				
				if (value.x < -600f)
				{
					value.x = -600f;
				}
				
				if (value.y > 600f)
				{
					value.y = 600f;
				}
				
				if (value.y < -600f)
				{
					value.y = -600f;
				}
				
				if (this.m_EffectDistance == value)
				{
					return;
				}
				
				this.m_EffectDistance = value;
				Graphic graphic = base.graphic;
				if (graphic != null)
				{
					graphic.SetVerticesDirty();
				}
			}
		}
		
		public bool useGraphicAlpha
		{
			get
			{
				return this.m_UseGraphicAlpha;
			}
			set
			{
				this.m_UseGraphicAlpha = value;
				Graphic graphic = base.graphic;
				if (graphic != null)
				{
					graphic.SetVerticesDirty();
				}
			}
		}
		
		protected CustomShadow()
		{
		}
		
		// Methods
		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			UIVertex vt;
			
			int max = verts.Count * 2;
			if (verts.Capacity < max)
				verts.Capacity = max;  
			
			// Eight passes, each over the copies of the original vertices that the pass before
			// appended, so the originals end last, above the shadows. Each pass i takes one of the
			// eight unit offsets, the same for all its vertices.
			for (int i = 0; i < 8; ++i)
			{
				
				for (int j = start; j < end; ++j)
				{
					Color32 color2 = color;
					vt = verts[j];
					
					// Appending before slot j is overwritten keeps the original vertex; slot j
					// becomes the shadow.
					verts.Add(vt);
					
					Vector3 v1 = vt.position;
					Vector2 p = GetOffset(i);
					// Offsets add to the original position: a distance of (1, -1) with unit step
					// (1, 1) shifts the vertex by (2, 0).
					v1.x += x + p.x;
					v1.y += y + p.y;
					
					vt.position = v1;
					if (this.m_UseGraphicAlpha)
					{
						// Scales the shadow alpha by the original vertex alpha, read before slot j
						// is overwritten: 128 on a vertex of alpha 255 stays 128, and on alpha 0
						// it becomes 0.
						var newA = color2.a * verts[j].color.a / 255;
						color2.a = (byte)newA; 
					}
					vt.color = color2;
					verts[j] = vt;
				}
				start = end;
				end = verts.Count;
			}
		}
		
		
		public override void ModifyVertices(List<UIVertex> verts)
		{
			if (!IsActive())
			{
				return;
			}
			
			
			ApplyShadow(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
		}
		
		private Vector2 GetOffset(int i)
		{
			
			// The i % 8 makes any non-negative i valid; a negative i leaves a negative remainder
			// and gets no offset.
			switch (i % 8)
			{
			case 0: return new Vector2( 0 , 1);
			case 1: return new Vector2( 1 , 1);
			case 2: return new Vector2( 1 ,  0);
			case 3: return new Vector2( 1 , -1);
			case 4: return new Vector2( 0 , -1);
			case 5: return new Vector2( -1 , -1);
			case 6: return new Vector2( -1 , 0);
			case 7: return new Vector2( -1 ,  1);
			default: return Vector2.zero;
			}
			
		}
	}
	
}

using UnityEngine;

public class AllianceEmbassyFlagTextureController : MonoBehaviour
{
	public UIAtlas Atlas;
	public GameObject VisibilityControlNode;
	public MeshFilter[] MeshFilters;
	
	private AllianceInfo alliance;
	
	private void Start()
	{
		// Hide the flag to start with.
		if (Application.isPlaying && VisibilityControlNode != null)
		{
			VisibilityControlNode.SetActive(false);
		}
	}
	
	private void Update()
	{
		if (!Application.isPlaying)
		{
			return;
		}

		AllianceInfo allianceInfo = AllianceManager.CurrentAlliance;
		// The field starts null, so while there is no alliance this block never runs and the flag
		// stays hidden from Start.
		if (alliance != allianceInfo) // Don't update unless the alliance has changed.
		{
			alliance = allianceInfo;
			if (alliance != null && alliance.BannerIcon != null) // Update if there is an alliance and the alliance has a flag.
			{
				UpdateDesiredUVs(Atlas.GetSprite(alliance.BannerIcon));
				
				// Show the flag.
				if (VisibilityControlNode != null)
				{
					VisibilityControlNode.SetActive(true);
				}
			}
			else
			{
				// Hide the flag.
				if (VisibilityControlNode != null)
				{
					VisibilityControlNode.SetActive(false);
				}				
			}
		}
	}
	
	private void UpdateDesiredUVs(UIAtlas.Sprite sprite)
	{
		if (sprite != null)
		{
			// Some shortcuts for readability later.
			if (Atlas != null && Atlas.spriteMaterial != null && Atlas.spriteMaterial.mainTexture != null)
			{
				Texture texture = Atlas.spriteMaterial.mainTexture;

				// Calculate the texture rectangle using the sprite's outer dimensions; padding is not used.
				Vector2 texelSize = (Atlas.coordinates == UIAtlas.Coordinates.TexCoords) ? new Vector2(1f, 1f) : new Vector2(1f / texture.width, 1f / texture.height);
				
				float xLeft = sprite.outer.xMin * texelSize.x;
				float xRight = sprite.outer.xMax * texelSize.x;
				// Y is flipped into UV space. For example, a 256x256 pixel texture with outer rect
				// x 64..128, y 0..64 gives offset (0.25, 0.75) and scale (0.25, 0.25).
				float yTop = 1f - sprite.outer.yMax * texelSize.y;
				float yBottom = 1f - sprite.outer.yMin * texelSize.y;
				
				Vector2 tileOffset = new Vector2(xLeft, yTop);
				Vector2 tileScale = new Vector2(xRight - xLeft, yBottom - yTop);
				
				// Actually apply the new values.
				foreach (MeshFilter m in MeshFilters)
				{
					if (m != null && m.GetComponent<Renderer>() != null && m.GetComponent<Renderer>().material != null)
					{
						// Renderer.material gives each renderer its own material instance, so the
						// shared material's tiling is left untouched.
						m.GetComponent<Renderer>().material.SetTextureScale("_MainTex", tileScale);
						m.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", tileOffset);
					}
				}
			}
		}
	}
}

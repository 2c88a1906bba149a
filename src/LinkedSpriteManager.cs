/*
 * Each LateUpdate repositions every sprite's vertices, steps the playing animations and uploads to
 * the shared mesh only the arrays that changed. Block sprites transform themselves, while
 * billboards have their four corner offsets turned by the camera's rotation so they keep facing
 * it.
 */
using UnityEngine;

// Use this to initialize SpriteManagers with set members that set them as 
//  LinkedSpriteManagers after updating
public class LinkedSpriteManager : SpriteManager {
	private Transform t;
	private Vector3 pos;
	private Sprite s;
	private void TransformSprites()
	{
		for(int i = 0; i < activeBlocks.Count; i++)
		{
			activeBlocks[i].Transform();
		}
		
		if(activeBillboards.Count > 0)
		{
			t = Camera.main.transform;
			
			for(int i = 0; i < activeBillboards.Count; i++)
			{
				s = activeBillboards[i];
				pos = s.clientTransform.position;
				
				// Each corner offset is rotated into the camera's orientation and added to the
				// sprite's world position.
				vertices[s.mv1] = SpriteManager.TruncateValues(pos + t.TransformDirection(s.v1));
				vertices[s.mv2] = SpriteManager.TruncateValues(pos + t.TransformDirection(s.v2));
				vertices[s.mv3] = SpriteManager.TruncateValues(pos + t.TransformDirection(s.v3));
				vertices[s.mv4] = SpriteManager.TruncateValues(pos + t.TransformDirection(s.v4));
			}
		}
	}
	
	private void LateUpdate()
	{
		TransformSprites();
		
		// Vertices are assigned every frame, ahead of the uv, color and triangle arrays that must
		// match them.
		mesh.vertices = vertices;
		
		if(playingAnimations.Count > 0)	// if there are animating sprites, update animation
		{
			animTimeElapsed = Time.deltaTime;
			
			// A finished animation leaves playingAnimations before its completion delegate, if
			// set, is called.
			for(i = 0; i < playingAnimations.Count;)
			{
				tempSprite = playingAnimations[i];
				
				// animation completed?
				if(!tempSprite.StepAnim(animTimeElapsed))
				{
					playingAnimations.Remove(tempSprite);
					
					if(tempSprite.animCompleteDelegate != null)
					{
						tempSprite.animCompleteDelegate();
					}
				}
				else
					i++;
			}
			// we only change the mesh uvs if there is an animating sprite
			uvsChanged = true;
		}
		
		if(drawLayersChanged)
		{
			SortDrawingOrder();
			drawLayersChanged = false;
		}
		
		// as a hack to reduce poly count, we change all uvs and vertices each time
		// unity re-renders the texture if one of the arrays are different from the
		// last version rather than simply re-rendering the changed parts.
		// this means that changing the uvs changes all vertices as well
		if(vertCountChanged)
		{
			mesh.uv = UVs;
			mesh.colors = colors;
			mesh.triangles = triIndices;
			
			vertCountChanged = false;
			uvsChanged = false;
			colorsChanged = false;
		}
		else
		{
			if(uvsChanged)
			{
				mesh.uv = UVs;
				uvsChanged = false;
			}
			if(colorsChanged)
			{
				colorsChanged = false;
				mesh.colors = colors;
			}
			
			// recalculate the bounding box if the user requested it or it's set to autoUpdate
			// (it may be expensive to regenerate after each color/verts/uv change, depends on the size of your textures)
			if(updateBounds || autoUpdateBounds)
			{
				mesh.RecalculateBounds();
				updateBounds = false;
			} 
		}
	}
}

// Stand-in for the sprite batcher the scripts build on (SpriteManager, Sprite, UVAnimation),
// written from its callers: sprites with four corners in one shared mesh, UVs from the sheet's
// pixel size, draw layers, hiding and colour, and animations that step by their framerate, loop by
// loopCycles (-1 forever) and call the completion delegate when they end. The mesh is filled but
// never drawn; the host prints the visible sprites.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UVAnimation
{
	public string name;
	public int loopCycles;
	public float framerate;
	protected Vector2[] frames = new Vector2[0];
	protected int curFrame;
	protected int cyclesDone;

	// Cells are read left to right, then down the sheet, for as many cells as the animation has.
	public Vector2[] BuildUVAnim(Vector2 start, Vector2 cellSize, int cols, int rows, int totalCells, float fps)
	{
		framerate = fps;
		Vector2[] built = new Vector2[totalCells];
		for (int cell = 0; cell < totalCells; cell++)
			built[cell] = new Vector2(start.x + cellSize.x * (cell % cols), start.y - cellSize.y * (cell / cols));
		return built;
	}

	public void SetAnim(Vector2[] anim) { frames = anim; }

	public void Reset()
	{
		curFrame = 0;
		cyclesDone = 0;
	}

	public Vector2 CurrentFrame { get { return frames.Length > 0 ? frames[curFrame] : Vector2.zero; } }

	// Moves to the next frame; false once the last frame of the last cycle has been shown.
	public bool NextFrame()
	{
		if (curFrame + 1 < frames.Length)
		{
			curFrame++;
			return true;
		}
		if (loopCycles == -1 || cyclesDone < loopCycles)
		{
			cyclesDone++;
			curFrame = 0;
			return true;
		}
		return false;
	}
}

public class Sprite
{
	public delegate void AnimCompleteDelegate();

	public Transform clientTransform;
	public Vector3 v1, v2, v3, v4;
	public int mv1, mv2, mv3, mv4;
	public float width, height;
	public Vector2 lowerLeftUV, uvDimensions;
	public int drawLayer;
	public AnimCompleteDelegate animCompleteDelegate;

	protected SpriteManager manager;
	protected List<UVAnimation> animations = new List<UVAnimation>();
	protected UVAnimation curAnim;
	protected float timeSinceFrame;
	protected bool isHidden;
	protected Color spriteColor = Color.white;

	public Sprite(SpriteManager manager, GameObject client, float width, float height, int index)
	{
		this.manager = manager;
		clientTransform = client.transform;
		this.width = width;
		this.height = height;
		mv1 = index * 4; mv2 = mv1 + 1; mv3 = mv1 + 2; mv4 = mv1 + 3;
		// The sprite lies on the XZ plane, centred on its object.
		v1 = new Vector3(-width / 2, 0, height / 2);
		v2 = new Vector3(-width / 2, 0, -height / 2);
		v3 = new Vector3(width / 2, 0, -height / 2);
		v4 = new Vector3(width / 2, 0, height / 2);
	}

	public bool hidden
	{
		get { return isHidden; }
		set
		{
			isHidden = value;
			manager.SpriteChanged(this);
		}
	}

	public Color color { get { return spriteColor; } set { SetColor(value); } }

	public void SetColor(Color c)
	{
		spriteColor = c;
		manager.SpriteChanged(this);
	}

	public string CurrentAnimation { get { return curAnim == null ? null : curAnim.name; } }

	public void SetDrawLayer(int layer)
	{
		drawLayer = layer;
		manager.DrawLayerChanged();
	}

	public void SetAnimCompleteDelegate(AnimCompleteDelegate del) { animCompleteDelegate = del; }

	public void AddAnimation(UVAnimation anim) { animations.Add(anim); }

	public void PlayAnim(string name)
	{
		UVAnimation anim = animations.FirstOrDefault(a => a.name == name);
		if (anim == null) return;
		curAnim = anim;
		curAnim.Reset();
		timeSinceFrame = 0;
		lowerLeftUV = curAnim.CurrentFrame;
		manager.AnimationStarted(this);
	}

	// Steps the playing animation by its framerate; false when it has ended.
	public bool StepAnim(float elapsed)
	{
		if (curAnim == null || curAnim.framerate <= 0) return false;
		timeSinceFrame += elapsed;
		float frameTime = 1f / curAnim.framerate;
		while (timeSinceFrame >= frameTime)
		{
			timeSinceFrame -= frameTime;
			if (!curAnim.NextFrame()) return false;
			lowerLeftUV = curAnim.CurrentFrame;
			manager.SpriteChanged(this);
		}
		return true;
	}

	// Block sprites move their corners with their object.
	public void Transform()
	{
		manager.PlaceCorners(this, clientTransform.TransformPoint(v1), clientTransform.TransformPoint(v2), clientTransform.TransformPoint(v3), clientTransform.TransformPoint(v4));
	}
}

public class SpriteManager : MonoBehaviour
{
	/// <summary>The sprite sheet's size in pixels, as its texture would give it.</summary>
	public int sheetWidth = 1024, sheetHeight = 1024;
	public bool autoUpdateBounds;

	protected List<Sprite> sprites = new List<Sprite>();
	protected List<Sprite> activeBlocks = new List<Sprite>();
	protected List<Sprite> activeBillboards = new List<Sprite>();
	protected List<Sprite> playingAnimations = new List<Sprite>();
	protected Vector3[] vertices = new Vector3[0];
	protected Vector2[] UVs = new Vector2[0];
	protected Color[] colors = new Color[0];
	protected int[] triIndices = new int[0];
	protected Mesh mesh = new Mesh();
	protected float animTimeElapsed;
	protected int i;
	protected Sprite tempSprite;
	protected bool uvsChanged, colorsChanged, vertCountChanged, drawLayersChanged, updateBounds;

	public IEnumerable<Sprite> Sprites { get { return sprites; } }

	public Sprite AddSprite(GameObject client, float width, float height, Vector2 lowerLeftUV, Vector2 UVDimensions, bool billboarded)
	{
		Sprite s = new Sprite(this, client, width, height, sprites.Count);
		s.lowerLeftUV = lowerLeftUV;
		s.uvDimensions = UVDimensions;
		sprites.Add(s);
		(billboarded ? activeBillboards : activeBlocks).Add(s);
		System.Array.Resize(ref vertices, sprites.Count * 4);
		System.Array.Resize(ref UVs, sprites.Count * 4);
		System.Array.Resize(ref colors, sprites.Count * 4);
		System.Array.Resize(ref triIndices, sprites.Count * 6);
		SpriteChanged(s);
		vertCountChanged = true;
		return s;
	}

	public Sprite AddSprite(GameObject client, float width, float height, int leftPixelX, int bottomPixelY, int pixelWidth, int pixelHeight, bool billboarded)
	{
		return AddSprite(client, width, height, PixelCoordToUVCoord(leftPixelX, bottomPixelY), PixelSpaceToUVSpace(pixelWidth, pixelHeight), billboarded);
	}

	// Pixels count from the sheet's top left; UVs from its bottom left.
	public Vector2 PixelCoordToUVCoord(int x, int y) { return new Vector2((float)x / sheetWidth, 1f - (float)y / sheetHeight); }
	public Vector2 PixelSpaceToUVSpace(int x, int y) { return new Vector2((float)x / sheetWidth, (float)y / sheetHeight); }

	public static Vector3 TruncateValues(Vector3 v)
	{
		return new Vector3((int)(v.x * 1000) / 1000f, (int)(v.y * 1000) / 1000f, (int)(v.z * 1000) / 1000f);
	}

	/// <summary>A layer in front of every sprite, offset back by the given depth.</summary>
	public int GetNextDrawLayer(int depth)
	{
		return (sprites.Count == 0 ? 0 : sprites.Max(s => s.drawLayer)) + 1 - depth;
	}

	public void MoveToFront(Sprite s) { s.SetDrawLayer(GetNextDrawLayer(0)); }

	// Front-most last: the triangles are laid out in draw order.
	public void SortDrawingOrder()
	{
		Sprite[] ordered = sprites.OrderBy(s => s.drawLayer).ToArray();
		for (int n = 0; n < ordered.Length; n++)
		{
			int v = ordered[n].mv1;
			int[] tri = { v, v + 3, v + 1, v + 3, v + 2, v + 1 };
			System.Array.Copy(tri, 0, triIndices, n * 6, 6);
		}
		vertCountChanged = true;
	}

	internal void DrawLayerChanged() { drawLayersChanged = true; }

	internal void AnimationStarted(Sprite s)
	{
		if (!playingAnimations.Contains(s)) playingAnimations.Add(s);
		SpriteChanged(s);
	}

	internal void SpriteChanged(Sprite s)
	{
		for (int n = 0; n < 4; n++) colors[s.mv1 + n] = s.color;
		UVs[s.mv1] = new Vector2(s.lowerLeftUV.x, s.lowerLeftUV.y + s.uvDimensions.y);
		UVs[s.mv2] = s.lowerLeftUV;
		UVs[s.mv3] = new Vector2(s.lowerLeftUV.x + s.uvDimensions.x, s.lowerLeftUV.y);
		UVs[s.mv4] = s.lowerLeftUV + s.uvDimensions;
		uvsChanged = colorsChanged = true;
	}

	// A hidden sprite's corners fold onto one point.
	internal void PlaceCorners(Sprite s, Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		if (s.hidden) a = b = c = d = s.clientTransform.position;
		vertices[s.mv1] = TruncateValues(a);
		vertices[s.mv2] = TruncateValues(b);
		vertices[s.mv3] = TruncateValues(c);
		vertices[s.mv4] = TruncateValues(d);
	}
}

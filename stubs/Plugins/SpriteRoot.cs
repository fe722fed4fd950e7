// Stand-in for the sprite plug-in (SpriteRoot / PackedSprite family): renders nothing, keeps the
// texture, sizes, UVs, colour, anchor and animation state as they are set.
using UnityEngine;

public class TextureAnim
{
	public string name;
	public float framerate;
}

public class UVAnimation
{
	public string name;
	public float framerate;
	public int frameCount;
}

public class CSpriteFrame { }

[RequireComponent(typeof(Renderer))]
public class SpriteRoot : MonoBehaviour
{
	public enum ANCHOR_METHOD { UPPER_LEFT, UPPER_CENTER, UPPER_RIGHT, MIDDLE_LEFT, MIDDLE_CENTER, MIDDLE_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT, TEXTURE_OFFSET }

	Texture2D texture;
	Rect uvs = new Rect(0, 0, 1, 1);
	UVAnimation curAnim;
	bool animating;

	public Camera RenderCamera { get; set; }
	public bool pixelPerfect { get; set; }
	public bool autoResize { get; set; }
	public bool ignoreClipping { get; set; }
	public ANCHOR_METHOD Anchor { get; set; }
	public Color color { get; private set; } = Color.white;
	public float width { get; private set; }
	public float height { get; private set; }
	public Vector2 PixelSize { get; private set; }
	public TextureAnim[] textureAnimations = new TextureAnim[0];
	public UVAnimation[] animations = new UVAnimation[0];
	public int curFrame { get; private set; }

	public void SetTexture(Texture2D tex)
	{
		texture = tex;
		PixelSize = tex == null ? new Vector2() : new Vector2(tex.width, tex.height);
	}

	public void SetSize(float w, float h) { width = w; height = h; }

	/// With pixel-perfect on, the size follows the pixel size of the shown part of the texture.
	public void CalcSize()
	{
		if(pixelPerfect && texture != null){ SetSize(texture.width * uvs.width, texture.height * uvs.height); }
	}

	public Rect GetUVs() { return uvs; }
	public void SetUVs(Rect r) { uvs = r; if(autoResize){ CalcSize(); } }
	public void SetColor(Color c) { color = c; }

	public void SetFramerate(float fps) { if(curAnim != null){ curAnim.framerate = fps; } }
	public UVAnimation GetCurAnim() { return curAnim; }
	public void SetFrame(int anim, int frame) { if(anim >= 0 && anim < animations.Length){ curAnim = animations[anim]; curFrame = frame; } }

	/// <summary>
	/// No frame ever advances here: curFrame stays where PlayAnim or SetFrame put it, and
	/// IsAnimating stays true until paused or stopped, unlike the plug-in, whose animation steps
	/// through its frames over time and ends.
	/// </summary>
	public void PlayAnim(int index)
	{
		if(index < 0 || index >= animations.Length){ return; }
		curAnim = animations[index];
		curFrame = 0;
		animating = true;
	}

	public void PlayAnim(string name)
	{
		for(int i = 0; i < animations.Length; i++){ if(animations[i].name == name){ PlayAnim(i); return; } }
	}

	public bool IsAnimating() { return animating; }
	public void PauseAnim() { animating = false; }
	public void UnpauseAnim() { animating = curAnim != null; }
	public void StopAnim() { animating = false; curFrame = 0; }
}

public class PackedSprite : SpriteRoot { }

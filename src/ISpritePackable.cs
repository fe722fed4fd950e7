using UnityEngine;

/// <summary>
/// Implementers own their States array of texture animations used for packing.
/// </summary>
public interface ISpritePackable // somethings that are occupying a TextureAnim[] array
{
	GameObject gameObject { get; }
	TextureAnim[] States { get; set; }
	SpriteRoot.ANCHOR_METHOD Anchor { get; }
	Color Color { get; set; }
	bool SupportsArbitraryAnimations { get; }
}

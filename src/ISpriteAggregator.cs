/*
 * Declares delegates for path, GUID and asset-loading lookups, and the interface for objects whose
 * source textures are gathered into sprite frames and a packed material.
 */
using UnityEngine;

public delegate string PathFromGUIDDelegate( string path );
public delegate Object LoadAssetDelegate( string path, System.Type type );
public delegate string GUIDFromPathDelegate( string guid );
public delegate Object AssetLoaderDelegate( string path, System.Type type );
public delegate string GetAssetPathDelegate( Object asset );

public interface ISpriteAggregator
{
	/// <summary>
	/// The lookups arrive as delegates, so the interface itself names no asset database class.
	/// </summary>
	void Aggregate( PathFromGUIDDelegate guid2Path, LoadAssetDelegate load, GUIDFromPathDelegate path2Guid);
	Texture2D[] SourceTextures { get; }
	CSpriteFrame[] SpriteFrames { get; }
	Material GetPackedMaterial( out string errString );
	CSpriteFrame DefaultFrame { get; }
	
	void SetUVs( Rect uvs );
	GameObject gameObject { get; }
	
	bool DoNotTrimImages { get; }
}

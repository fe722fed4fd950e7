/*
 * Declares objects given a render camera, either explicitly or through a parameterless SetCamera.
 */
using UnityEngine;

public interface IUseCamera
{
	void SetCamera();

	void SetCamera( Camera c );
	
	Camera RenderCamera { get; set; }
}

/*
 * MonoBehaviour with public fields for position, TexAnimNo, Pri, colour and alpha; its Start and
 * Update are empty.
 */
using UnityEngine;

public class GmObjDrawComponent : MonoBehaviour {
	
    public float PosX;
    public float PosY;
	public int TexAnimNo;
	public int Pri;
    public float ColorR = 0.5f;
    public float ColorG = 0.5f;
    public float ColorB = 0.5f;
    public float Alpha = 1.0f;

	void Start () {

	}
	
	void Update () {
	}
}

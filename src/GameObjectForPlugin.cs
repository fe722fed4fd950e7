/*
 * Unity component that only logs the string passed to onResult; other methods are empty.
 */
using UnityEngine;

public class GameObjectForPlugin : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void startHasBonus(string bonusCode)
	{
	}

	public void onResult(string result)
	{
		UnityEngine.Debug.Log("RESULT=>" + result);
	}
}

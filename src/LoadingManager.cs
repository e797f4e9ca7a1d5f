/*
 * Each scene load flips a static flag so that the two loading screens alternate. After that, every
 * frame loads the level named in nextLevel once it is set.
 */
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
	public static string nextLevel;
	static bool toShow;
	
	public GameObject tela1, tela2;
	
	// Use this for initialization
	void Start ()
	{
		toShow = !toShow;
		
		tela1.SetActiveRecursively(!toShow);
		tela2.SetActiveRecursively(toShow);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(nextLevel != null)
			Application.LoadLevel (nextLevel);
	}
}

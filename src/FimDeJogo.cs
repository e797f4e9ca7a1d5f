/*
 * Sair returns to the menu by way of the loading scene.
 */
using UnityEngine;

public class FimDeJogo : MonoBehaviour
{
	void Sair()
	{
		LoadingManager.nextLevel = "Menu";
		Application.LoadLevel(MainScript.loading);
	}
}

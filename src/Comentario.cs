/*
 * Prints each string in Coments to the console once, at start.
 */
using UnityEngine;

public class Comentario : MonoBehaviour
{
	public string[] Coments;
	void Start ()
	{
		foreach (string name in Coments) {
			print(name);
		}
	}
}

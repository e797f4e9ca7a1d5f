/*
 * Copies pai's position to filho at start and, while Atualizar is set, every frame, even in the
 * editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class fakeChild : MonoBehaviour 
{
	public Transform pai;
	public Transform filho;
	public bool Atualizar = false;
    private void Start()
    {
        filho.position = pai.position;
    }	
	private void Update () 
	{
		if(Atualizar){
			filho.position = pai.position;
		}
	}
}

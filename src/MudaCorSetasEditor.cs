using UnityEngine;

public class MudaCorSetasEditor : MonoBehaviour {
	
	public UIButton botao;
	private Material mat;
	public static Color corPadrao;
	
	// Use this for initialization
	void Start () {
		mat = this.GetComponent<Renderer>().material;
		corPadrao = mat.color;
	}
	
	// Update is called once per frame
	void Update () {
		if(botao.controlState == UIButton.CONTROL_STATE.ACTIVE){
			mat.color = Color.red;
		}
		else{
			mat.color = corPadrao;			
		}
	}
}

/*
 * At start, sets this object's AudioSource volume from the music or effects volume, chosen by
 * tipo.
 */
using UnityEngine;

public class ControlaVolume : MonoBehaviour {

public enum Tipo	{Musica,Efeito};
	public Tipo tipo;
	// Use this for initialization
	void Start () {
		if(this.tipo == Tipo.Musica)
			this.audio.volume=MainScript.volumemusic;
		if(tipo==ControlaVolume.Tipo.Efeito){
			this.audio.volume=MainScript.volumefx;
			
		}
	}
}

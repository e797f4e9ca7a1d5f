/*
 * Starts the music once inst.Started and pauses it while time is stopped. At the finish, positions
 * below 2 play the win clip and remove this component; other positions switch to the lose clip.
 */
using UnityEngine;

public class MusicControl : MonoBehaviour {

	public Instanciador inst;
	public AudioClip lose;
	public AudioClip win;
	// Use this for initialization
	void Start () {
		audio.volume= MainScript.volumemusic;
	}
	
	// Update is called once per frame
	void Update () {
		if(!audio.isPlaying)
			if(inst.Started)
				audio.Play();
		
		if(Time.timeScale <=0 && audio.isPlaying)
			audio.Pause();
		
		if(inst.Started && Time.timeScale > 0 && !audio.isPlaying){
			audio.Play();
		}

		if(inst.Finished ){
			if(inst.playerposition < 2){
				audio.clip=win;
				audio.Play();
				Destroy(this);
			}else if(audio.clip != lose){
				audio.clip= lose;
				
			}
		}
	}
}

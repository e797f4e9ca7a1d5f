/*
 * Shows one splash, fades it out, swaps in a second splash with sound, then goes through the
 * loading scene to the intro. One elapsed-time counter, reset between the two phases, drives every
 * step.
 */
using UnityEngine;
		
public class AlternaSplash : MonoBehaviour
{
    public GameObject tapjoySplash;
    public GameObject galbelorSplash;
    public CameraFade fadeScript;
	
	float count;
	bool isFading = false;
	
	void Start ()
	{
        tapjoySplash.SetActiveRecursively(true);

	}
	
	void Update ()
	{
		if(tapjoySplash != null)
		{
			// A tap before 20 seconds jumps straight to the fade-out. The splash is then destroyed
			// once count passes 30.
			if(count<20 && Input.GetMouseButtonDown(0))
				count=20;
			if(count>20 && !isFading)
			{
				isFading = true;
				fadeScript.StartFade(Color.black, 10f);
			}

			if(count>30 && isFading)
			{
				isFading = false;
				Destroy(tapjoySplash);
				count = 0;
		        tapjoySplash = null;
		        galbelorSplash.SetActiveRecursively(true);
				fadeScript.StartFade(new Color(0,0,0,0), 5f);
				
				GetComponent<AudioSource>().Play();
			}
		}
		else
		{
			if(count < 30 && Input.GetMouseButtonDown(0))
				count = 30;
			
			if(count > 30) {
				LoadingManager.nextLevel = "Intro";
		    	Application.LoadLevel(MainScript.loading);
			}
		}
		count += Time.deltaTime;
	}
}

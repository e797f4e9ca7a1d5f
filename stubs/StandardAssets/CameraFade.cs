// Replacement for the CameraFade script that Unity projects copy in: a screen overlay colour that
// StartFade moves to a new colour over some seconds of game time.
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	public Color currentColor = new Color(0, 0, 0, 0);
	Color startColor, targetColor;
	float duration, elapsed;
	bool fading;

	public void StartFade(Color newColor, float seconds)
	{
		startColor = currentColor;
		targetColor = newColor;
		duration = seconds;
		elapsed = 0;
		fading = true;
		if (seconds <= 0) { currentColor = newColor; fading = false; }
	}

	void Update()
	{
		if (!fading) return;
		elapsed += Time.deltaTime;
		currentColor = Color.Lerp(startColor, targetColor, elapsed / duration);
		if (elapsed >= duration) fading = false;
	}
}

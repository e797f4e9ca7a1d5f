/*
 * Hands the piece list left in the static pistaPlayerVec to semente, raises its GeraPista flag and
 * hides both record buttons.
 */
using UnityEngine;

public class PistaPlayerEd : MonoBehaviour {
	public static int[] pistaPlayerVec;
	public TrackEd semente;
	public GameObject botaoSendRecords;
	public GameObject botaoViewRecords;
	
	// Use this for initialization
	void Start () {
		semente.pistavec = pistaPlayerVec;
		semente.GeraPista = true;

        botaoSendRecords.SetActiveRecursively(false);
        botaoViewRecords.SetActiveRecursively(false);

	}
	
	// Update is called once per frame
	void Update () {
	}
}

/*
 * Turns the object about the Y axis from its starting heading toward that heading plus angle,
 * restarting the sweep whenever count passes temp.
 */
using UnityEngine;

public class Spin : MonoBehaviour
{
    float ang;
    float count = 0;
    public float angle = 180f;
    float pastang;
    public float vel;
    public float temp;
    public GameObject singu;

    void Start()
    {
        pastang = transform.rotation.eulerAngles.y;
    }

    void Update()
    {
        count += Time.deltaTime * vel;
        if (count > temp) count = 0;

        // LerpAngle clamps count at 1, so a temp above 1 holds the end heading before the restart.
        ang = Mathf.LerpAngle(pastang, pastang + angle, count);
        transform.rotation = Quaternion.Euler(new Vector3(0, ang, 0));

    }
}

/*
 * Sets the playback speed of the named animation clip once, at start.
 */
using UnityEngine;

public class AnimationTime : MonoBehaviour
{
		public string name;		
		public float speedy=0.1f;
		void Start ()
		{
				animation[name].speed = speedy;
		}
}

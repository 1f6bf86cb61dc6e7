/*
 * Plays an init clip once, then a loop clip for a random number of loop lengths. It then plays one
 * random clip and returns to the loop, again and again. Each one-shot clip calls setup after its
 * length through aniCallbck. Setup starts the loop and sets nextTime for the next random clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
///
/// 摇钱树动画随机化的简化类
///
public class MyAnimationRandomizer : MonoBehaviour
{
		public string initClipName;
		public string loopClipName;
		public string[] randomClipNames;

		public int minRangeNum = 3;
		public int maxRangeNum = 6;
		/// <summary>
		/// Zero means no random clip is scheduled; Update resets it before playing.
		/// </summary>
		private float nextTime = 0;

		// Use this for initialization
		void Start ()
		{

				nextTime = 0;
				if (GetComponent<Animation> () != null)
						GetComponent<Animation> ().clip = null;

				playAni (initClipName, setup);
		}

		void OnEnable ()
		{
				// Restarts the cycle each time the object is enabled.
				Start ();
		}

		// Update is called once per frame
		void Update ()
		{
				// Needs at least one random clip name.
				if (nextTime > 0 && Time.time >= nextTime && randomClipNames.Length > 0) {
						nextTime = 0;

						string clipName = randomClipNames [UnityEngine.Random.Range (0, randomClipNames.Length)];

						playAni (clipName, setup);
				}
		}

		private void setup ()
		{
				playLoopAni (loopClipName);
		}

		public void PlayRandomAni ()
		{
				// Skipped if the chosen clip is already playing.
				string clipName = randomClipNames [UnityEngine.Random.Range (0, randomClipNames.Length)];
				if (GetComponent<Animation> () != null && !GetComponent<Animation> ().IsPlaying (clipName))
						playAni (clipName, setup);
		}

		private void playAni (String ani, System.Action callback)
		{
				// If the component or clip is missing, the callback runs at once so the cycle goes
				// on.
				if (GetComponent<Animation> () != null && GetComponent<Animation> () [ani] != null) {
						GetComponent<Animation> () [ani].wrapMode = WrapMode.Once;		
						GetComponent<Animation> ().CrossFade (ani, 0.5f);
                        StartCoroutine(aniCallbck(ani, callback));							
				} else
					if (callback != null)
							callback ();
		}

		private IEnumerator aniCallbck(String clipName, System.Action callback)
		{
				float length = GetComponent<Animation>() [clipName].length;
                yield return new WaitForSeconds(length);
				if (callback != null)			
						callback ();									 										        
		}

		private void playLoopAni (String clipName)
		{
				if (GetComponent<Animation> () != null && GetComponent<Animation> () [clipName] != null) {
						GetComponent<Animation> () [clipName].wrapMode = WrapMode.Loop;										
						GetComponent<Animation> ().CrossFade (clipName, 0.5f);;									
						// The int Range excludes its upper bound, so +1 makes the maximum
						// inclusive. Example: 3 to 6 loops of a 2 s clip wait 6 to 12 s.
						float time = UnityEngine.Random.Range (minRangeNum, maxRangeNum + 1) * GetComponent<Animation> () [clipName].length;
						nextTime = Time.time + time;						
				} else {
						// Without a loop clip, the wait is min to max seconds directly.
						int delta = UnityEngine.Random.Range (minRangeNum, maxRangeNum + 1);
						nextTime = Time.time + delta;
				}
		}
}

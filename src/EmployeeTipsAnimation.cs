/*
 * Cycles one, two and three dots after the label's starting text, advancing once per interval.
 */
using UnityEngine;

public class EmployeeTipsAnimation : MonoBehaviour
{
	public float interval = 0.05f;
	float time = 0;
	int index = 0;
	string[] strs = new string[]{ ".", "..", "..." };

	UILabel label ;

	string str;
	void Start(){
		label = GetComponent<UILabel>();
		str = label.text;
	}

	void Update(){
		time += Time.deltaTime;
		if(time > interval){
			// Keeps the leftover time; with an interval of 0.05 and 0.07 elapsed, 0.02 carries
			// over.
			time = time % interval;
			index++;
			index = index % strs.Length;
			label.text = str+ strs[index];
		}

	}
}

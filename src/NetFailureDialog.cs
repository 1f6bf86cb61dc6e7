/*
 * On confirm, runs the optional OnOK, then destroys the dialog immediately.
 */
using UnityEngine;

public class NetFailureDialog : MonoBehaviour
{
		public System.Action OnOK; 
		
		// Use this for initialization
		void Start ()
		{

		}
		
		private void OnConfirm()
		{
				if(OnOK != null)
					OnOK();
				DestroyImmediate(gameObject);
		}
}

/*
 * Makes sibling tabs act as a radio group: selecting one turns all the others off, shows its own
 * content and raises Selected. Content can be a scene object or can be instantiated from a prefab
 * in Awake.
 */
using UnityEngine;
using System;

namespace RalmeBex
{
	public class TabSelect : MonoBehaviour 
	{
		public GameObject target;
		public GameObject targetPrefab;
		public GameObject targetPrefabParent;
		public UISprite Sprite;
		protected TabSelect[] allTabs;
		protected SVTab tab;
		private bool _isSetup = false;
		public GameObject warningTips;
        public event Action<TabSelect> Selected;
        private void Awake()
        {

            // Collected once in Awake from the parent's active children, this tab included. Tabs
            // activated later are not part of the group.
            allTabs = this.transform.parent.GetComponentsInChildren<TabSelect>();
            tab = this.GetComponent<SVTab>();
            SetupContent();
        }
        void OnClick() 
		{
			Select ();
		}
		public void Select() 
		{
			foreach (TabSelect t in allTabs)
			{
				if (t != this)
                    t.SetStatus(false);
			}
			SetStatus(true);
			if (Selected != null)
				Selected(this);
		}

		public virtual void SetStatus(bool status) 
		{
			tab.IsActive = status;
			if (target != null)
			{
				target.SetActive (status);
			}
		}
        public bool IsActive
        {
            get
            {
                return tab.IsActive;
            }
        }

		public void SetupContent()
		{
			// Instantiates only when no target was assigned. isSetup then reports that the content
			// was created here.
			if (target == null && targetPrefab != null)
			{
				target = NGUITools.AddChild(targetPrefabParent, targetPrefab);
				_isSetup = true;
			}
		}
		public  bool isSetup
		{
			get{
				return _isSetup;
			}
		}

    }
}

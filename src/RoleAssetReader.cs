/*
 * Parses the role XML asset once at Start into a fresh IAPManager_New.RoleList, adding one Role
 * per Roles>0>Role node in document order and replacing any earlier list.
 */
using UnityEngine;


public class RoleAssetReader : MonoBehaviour {
	
	public TextAsset Asset_Role;
	// Use this for initialization
	void Start () {
		readRoleXml();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void readRoleXml(){
		IAPManager_New.RoleList = new System.Collections.Generic.List<Role>();
		
		XMLParser r_Parser = new XMLParser();
		XMLNode r_Node = r_Parser.Parse(Asset_Role.text) as XMLNode;
		XMLNodeList node1 = r_Node.GetNodeList("Roles>0>Role");
		for (int i = 0; i < node1.Count; ++i)
		{
			XMLNode r_xmlNode = node1[i] as XMLNode;
			Role permission = Role.Load(r_xmlNode);
			IAPManager_New.RoleList.Add(permission);
		}
	}
	
}

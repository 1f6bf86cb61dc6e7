using UnityEngine;
using GameMath;
using proto_helpers;


	public class ProtoCustomOverride
	{
	}

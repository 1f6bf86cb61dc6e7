/*
 * Declares an empty class with no fields or methods.
 */
using UnityEngine;
using proto_helpers;


	public class ProtoCustomOverride
	{
	}

/*
 * A serializable pair of a string key and a GameObject.
 */
using UnityEngine;
using System;

[Serializable]
public class KeyGameObjectPair
{
    public string key;
    public GameObject gameObject;
}

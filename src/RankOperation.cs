/*
 * MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;
using DorroLio;
using CYRINO.Dravalin;
using HTTP;
using LTComm;
using RalmeBex;

public class RankOperation : MonoBehaviour
{



}

using UnityEngine;
using DorroLio;
using CYRINO.Dravalin;
using HTTP;
using DalsaVan;
using RalmeBex;

public class RankOperation : MonoBehaviour
{



}

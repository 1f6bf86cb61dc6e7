/*
 * Derives from Singleton<MarketNpcMgr> and adds no members of its own.
 */
using UnityEngine;
using LTComm;

public class MarketNpcMgr : Singleton<MarketNpcMgr>
{

}

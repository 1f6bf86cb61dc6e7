/*
 * Declares FamilyChatMgr in RalmeBex as a Singleton<FamilyChatMgr> subclass with an empty
 * constructor.
 */
using RalmeBex;
using LTComm;

namespace RalmeBex
{
public class FamilyChatMgr: Singleton<FamilyChatMgr>
	{
	public FamilyChatMgr()
	{
		
	}
	}
}

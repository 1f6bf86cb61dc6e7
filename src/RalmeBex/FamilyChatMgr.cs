using RalmeBex;
using LTComm;
using LTTCPClient.Command.FamilyCmd;

namespace RalmeBex
{
public class FamilyChatMgr: Singleton<FamilyChatMgr>
	{
	public FamilyChatMgr()
	{
		
	}
	}
}

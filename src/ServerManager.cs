using System.Net.Sockets;
using LTNet;
using UnityEngine;

// Token: 0x020000F5 RID: 245
public class ServerManager : MonoBehaviour
{
	// Token: 0x04000658 RID: 1624
	[CNName("选择服务器", false)]
	public ServerManager.ChooseServer Server = ServerManager.ChooseServer.模拟便利店_线上服;

	// Token: 0x04000659 RID: 1625
	private static ServerManager.ChooseServer tempServer;

	// Token: 0x06000C21 RID: 3105 RVA: 0x0001C71A File Offset: 0x0001AB1A
	private void Awake()
	{
		// Non-debug builds always use the live server, whatever the inspector chose.
		if (!DebugHelp.isDebug())
		{
			this.Server = ServerManager.ChooseServer.模拟便利店_线上服;
		}
		// Kept static for getCurrentSelectedServer. Before any Awake it returns the enum's first
		// member.
		ServerManager.tempServer = this.Server;
		switch (this.Server)
		{
		case ServerManager.ChooseServer.模拟便利店_测试服:
			RequestStless.sModId = 30976u;
			return;
		case ServerManager.ChooseServer.模拟便利店_调试服:
			RequestStless.sModId = 30976u;
			return;
		case ServerManager.ChooseServer.模拟便利店_线上服:
			// Google builds are forced onto the iOSAboard path and its module id. The flag is
			// rewritten on both paths.
			if (GameCenter.iOSAboard || GoogleSymble.isGoogle)
			{
				GameCenter.iOSAboard = true;
				RequestStless.sModId = 36864u;
				return;
			}
			GameCenter.iOSAboard = false;
			RequestStless.sModId = 35072u;
			return;
		// 自动选择 sets no module id, leaving sModId as it was.
		default:
			return;
		}
	}

	// Token: 0x06000C22 RID: 3106 RVA: 0x0001C75A File Offset: 0x0001AB5A
	public static ServerManager.ChooseServer getCurrentSelectedServer()
	{
		return ServerManager.tempServer;
	}

	// Token: 0x06000C23 RID: 3107 RVA: 0x0006F464 File Offset: 0x0006D864
	public static void FitSocialNetIpv6()
	{
		AddressFamily addressFamily = AddressFamily.InterNetwork;
		// addressFamily starts as IPv4 and is passed by ref. The log shows both values after the
		// call.
		Ipv6Util.GetIPAddress(SocialNet.webHost, ref SocialNet.webip, ref addressFamily);
		string text = string.Concat(new object[]
		{
			"United Platform webhost: ",
			SocialNet.webHost,
			", address family: ",
			addressFamily,
			", ipv6 address: ",
			SocialNet.webip
		});
		LtLog.Info(text);
		Debug.Log(text);
	}

	// Token: 0x020000F6 RID: 246
	public enum ChooseServer
	{
		// Token: 0x0400065B RID: 1627
		模拟便利店_测试服,
		// Token: 0x0400065C RID: 1628
		模拟便利店_线上服,
		// Token: 0x0400065D RID: 1629
		模拟便利店_调试服,
		自动选择
	}
}

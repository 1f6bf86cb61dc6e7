/*
 * Reads a 64-bit server time from the response stream, stores it in the shared clock and in the
 * welfare content if that exists, raises the server-time notification, then runs the tip's finish
 * callback.
 */
using UnityEngine;

namespace AlnoLor
{
	public class ServerTimeResponse : LTNet.Response
	{
		public LTNet.IData content;

		public override void Deserialize(LTNet.DataStream reader)
		{
			long serverTime = reader.ReadInt64();
			if (FamilyWelfarerContent.instance != null)
				FamilyWelfarerContent.instance.mServertime = serverTime;
			SVTime.setServerTime(serverTime);
			SVGameNotifications.RaiseGetServerTime(serverTime);
			if (RalmeBex.FamilyNetTip.instance != null && RalmeBex.FamilyNetTip.instance.finishCallback != null)
				RalmeBex.FamilyNetTip.instance.finishCallback(751);
		}
	}
}

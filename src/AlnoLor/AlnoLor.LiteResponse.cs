/*
 * Parses a server reply frame. After the base header it reads a message code and a byte count of
 * modules, dispatches each module by tag and id, and only then acts on the message code. Modules
 * go either to feature handlers or to inline cases that update settings, chat, notifications and
 * saved player data. Both dispatchers first offer the input to the friend, park, employee and
 * family handlers (plus award for modules) and stop at the first that returns true. Any exception
 * during parsing is logged with its message and dropped.
 */
using System;
using System.IO;
using System.Reflection;
using RalmeBex;
using LTNet;
using UnityEngine;

namespace AlnoLor
{
	// Token: 0x02000591 RID: 1425
	internal class LiteResponse : Response
	{
		public LiteResponse()
		{
		}

		// Token: 0x06003110 RID: 12560 RVA: 0x00061124 File Offset: 0x0005F524
		private void SyncLog(uint sendProtoID)
		{
			// The static field is already created when the type loads, so this only recreates it
			// if it is null.
			if (LiteResponse.netP == null)
			{
				LiteResponse.netP = new NetProtocols();
			}
			// Scans the public static fields of NetProtocols for one whose value equals the code
			// and logs only the first match. A field holding 657785 logs as "[Name]_657785".
			// GetValue on a static field ignores the instance it is given.
			FieldInfo[] fields = typeof(NetProtocols).GetFields(BindingFlags.Static | BindingFlags.Public);
			foreach (FieldInfo fieldInfo in fields)
			{
				if (Convert.ToInt32(fieldInfo.GetValue(LiteResponse.netP)) == Convert.ToInt32(sendProtoID))
				{
					LtLog.Info("[" + fieldInfo.Name + "]_" + sendProtoID);
					break;
				}
			}
		}

		// Token: 0x06003111 RID: 12561 RVA: 0x00061198 File Offset: 0x0005F598
		public override void Deserialize(DataStream reader)
		{
			try
			{
				base.Deserialize(reader);
				// The code is read before the modules but handled after them, so every module
				// payload is applied before any message-code action runs.
				uint msgCode = reader.ReadUInt32();
				// A byte, so at most 255 modules, each read in turn from the same stream; a module
				// that reads too few or too many bytes shifts every module after it.
				byte moduleCount = reader.ReadByte();
				while (moduleCount > 0)
				{
					this.HandlerModule(reader);
					moduleCount -= 1;
				}
				this.HandleMsgCode(msgCode);
			}
			catch (Exception ex)
			{
				// A failure mid-frame keeps the effects of modules already handled and skips the
				// message-code handling entirely.
				Debug.Log("LiteResponse: " + ex.Message);
			}
		}

		// Token: 0x06003112 RID: 12562 RVA: 0x00014779 File Offset: 0x00012B79
		private uint ConvertMsgCode(uint msgCode)
		{
			// AND with 0xF0FFFFFF clears bits 24 to 27 and keeps the rest, so 0x0F0A0009 becomes
			// 0x000A0009; the handlers and case labels below only ever see the masked value.
			msgCode &= 4043309055u;
			return msgCode;
		}

		// Token: 0x06003113 RID: 12563 RVA: 0x00014786 File Offset: 0x00012B86
		private void HandleMsgCode(uint msgCode)
		{
			msgCode = this.ConvertMsgCode(msgCode);
			// The reflection lookup of the code's name runs only in debug builds.
			if(DebugHelp.isDebug())
			{
				this.SyncLog(msgCode);
			}
			// mResult is passed along, and the first handler returning true ends the method, so
			// the switch below only sees codes that none of them claims.
			if (FriendSystemManager.HandleModule(msgCode, this.mResult))
			{
				return;
			}
			if (LTComm.Singleton<ParkSystemManager>.Instance.HandleModule(msgCode, this.mResult))
			{
				return;
			}
			if (EmployeeNetAssist.HandleMsg(msgCode, this.mResult))
			{
				return;
			}
			if (FamilyHelper.HandleMsg(msgCode, this.mResult))
			{
				return;
			}
			switch (msgCode)
			{
			case 657785u:
				if (SystemMsgContent.instance != null)
				{
					SystemMsgContent.instance.UpdateAward();
				}
				break;
			case 1704457u:
				// Sends the market value and player name, then sends the user's own id unless
				// MarketHud.isVisitMode is set.
				FmRequest.Send(657196u, "iw", new object[]
				{
					LTComm.Singleton<SuperMarketMgr>.Instance.mPrise,
					GameRegister.getPlayerName()
				});
				if (!MarketHud.isVisitMode)
				{
					FmRequest.Send(657777u, "l", new object[]
					{
						SocialNet.UserID
					});
				}
				break;
			case 1704455u:
				// The connection is marked as entered before the app and channel ids are sent.
				SocketManager.Instance.SetConnectResult(0);
				SocketManager.Game_Enter_Server_Response = true;
				FmRequest.Send(1704453u, "ws", new object[]
				{
					GameCenter.AppId,
					GameCenter.ChannelId
				});
				break;
			case 268763156u:
				SocketManager.HeartBeatResp();
				break;
			case 657432u:
				// The flag is stored only when mResult is zero.
				if (this.mResult == 0)
				{
					PlayerPrefs.SetInt("Had_Send_Msg_Db", 1);
					Debug.Log("send..");
				}
				break;
			case 657203u:
				SVBootstrap.StartLoadGlobal();
				break;
			}
		}

		// Token: 0x06003114 RID: 12564 RVA: 0x00014795 File Offset: 0x00012B95
		private void HandlerModule(DataStream reader)
		{
			// Only tag 50 carries a UI module; any other tag consumes just its two bytes, and the
			// next module is read from there.
			if(reader.ReadInt16() == 50)
			{
				this.HandlerUIModule(reader);
				return;
			}
		}

		// Token: 0x06003115 RID: 12565 RVA: 0x000614A0 File Offset: 0x0005F8A0
		private void HandlerUIModule(DataStream reader)
		{
			ushort moduleId = reader.ReadUInt16();
			if (FriendSystemManager.HandleModule(moduleId, reader))
			{
				return;
			}
			if (LTComm.Singleton<ParkSystemManager>.Instance.HandleModule(moduleId, reader))
			{
				return;
			}
			if (EmployeeNetAssist.HandleModule((uint)moduleId, reader))
			{
				return;
			}
			if (AwardNetAssist.HandleModule((uint)moduleId, reader))
			{
				return;
			}
			if (FamilyHelper.HandleModule(moduleId, reader))
			{
				return;
			}
			switch (moduleId)
			{
			// Cases 1 and 2 read their fields and drop them, which keeps the reader aligned for
			// the modules that follow.
			case 1:
			{
				string name = reader.ReadString16();
				break;
			}
			case 2:
			{
				byte b = reader.ReadByte();
				for (int i = 0; i < (int)b; i++)
				{
					byte num2 = reader.ReadByte();
					string val = reader.ReadString16();
				}
				break;
			}
			case 47:
			{
				ulong senderId = reader.ReadUInt64();
				ulong receiverId = reader.ReadUInt64();
				byte chatType = reader.ReadByte();
				string message = reader.ReadString16();
				SocketManager.Instance.Receive(senderId, receiverId, chatType, message);
				break;
			}
			case 43:
			{
				ChatMsg chatMsg = new ChatMsg();
				chatMsg.Deserialize(reader);
				ChatManager.Instance.AddWorldChat(chatMsg, true, false);
				break;
			}
			case 754:
				ProtoManager.Instance.TryDeserialize(NetProtocols.MESSAGE_PROTOCOL, 754u, reader);
				break;
			case 12:
				ProtoManager.Instance.TryDeserialize(NetProtocols.MESSAGE_PROTOCOL, 12u, reader);
				break;
			case 805:
				ProtoManager.Instance.TryDeserialize(NetProtocols.MESSAGE_PROTOCOL, 805u, reader);
				break;
			case 751:
				ProtoManager.Instance.TryDeserialize(NetProtocols.MESSAGE_PROTOCOL, 751u, reader);
				// The server time follows the protocol payload, so TryDeserialize must consume
				// exactly its own part first.
				long serverTime = reader.ReadInt64();
				if (FamilyWelfarerContent.instance != null)
				{
					FamilyWelfarerContent.instance.mServertime = serverTime;
				}
				if (FamilyNetTip.instance != null && FamilyNetTip.instance.finishCallback != null)
				{
					FamilyNetTip.instance.finishCallback(751);
				}
				break;
			case 755:
			{
				int item = reader.ReadInt32();
				string url = reader.ReadString16();
				int flags = reader.ReadInt32();
				if (GlobalNotification.instance != null)
				{
					GlobalNotification.instance.ShowNotification(url, item, flags);
				}
				break;
			}
                
			case 90:
			{
				byte b2 = reader.ReadByte();
				MarketConst.ChatOpen = (b2 == 1);
				byte b3 = reader.ReadByte();
				MarketConst.FriendOpen = (b3 == 1);
				byte b4 = reader.ReadByte();
				MarketConst.ParkOpen = (b4 == 1);
				// If the version or URL can't be read, the exception is swallowed and the three
				// flags set above stay as they are.
				try
				{
					int latestVersion = reader.ReadInt32();
					string appUrl = reader.ReadString16();
					if (GoogleSymble.isGoogle)
					{
						// In either branch a newer version waits until SVUIManager.Instance
						// exists, then opens the download prompt with appUrl.
						if (latestVersion > GlobalConfigSingleton.config.clientVersion)
						{
							CoroutineHelper.StartYieldWaitConditionCallback(() => SVUIManager.Instance != null, null, delegate
							{
								SVUIManager.OpenDownloadNewVersion(appUrl);
							}, null, null);
						}
					}
					else if (latestVersion > GlobalConfigSingleton.config.clientVersion)
					{
						CoroutineHelper.StartYieldWaitConditionCallback(() => SVUIManager.Instance != null, null, delegate
						{
							SVUIManager.OpenDownloadNewVersion(appUrl);
						}, null, null);
					}
				}
				catch (Exception)
				{
                    
				}
				break;
			}
			case 980:
			{
				byte isBlack = reader.ReadByte();
				// Any nonzero value turns off chat, friend, park and employee features and logs
				// that the player is on the list; zero turns them all on.
				LTComm.Singleton<SuperMarketMgr>.Instance.IsBlack = isBlack;
				LtLog.Warning((LTComm.Singleton<SuperMarketMgr>.Instance.IsBlack != 0) ? "在黑名单" : "不在黑名单");
				MarketConst.ChatOpen = (LTComm.Singleton<SuperMarketMgr>.Instance.IsBlack == 0);
				MarketConst.FriendOpen = (LTComm.Singleton<SuperMarketMgr>.Instance.IsBlack == 0);
				MarketConst.ParkOpen = (LTComm.Singleton<SuperMarketMgr>.Instance.IsBlack == 0);
				MarketConst.EmployeeOpen = (LTComm.Singleton<SuperMarketMgr>.Instance.IsBlack == 0);
				SocketManager.Game_Verification = true;
				SocialNet.SendUserInfo();
				break;
			}
			case 970:
			{
				int num8 = reader.ReadInt32();
				// A negative length throws; Deserialize catches it, so the rest of the frame is
				// dropped.
				if (num8 < 0)
				{
					throw new ArgumentOutOfRangeException("num8");
				}
				byte[] recordBytes;
				using (MemoryStream recordStream = new MemoryStream())
				{
					// Copies num8 bytes one at a time, so num8 = 3 reads the next three bytes into
					// recordBytes.
					for (int j = 0; j < num8; j++)
					{
						recordStream.WriteByte(reader.ReadByte());
					}
					recordBytes = recordStream.ToArray();
				}
				string nickname = reader.ReadString16();
				int avatar_index = (int)reader.ReadInt16();
				int vip_level = reader.ReadInt32();
				int num9 = (int)reader.ReadByte();
				int sex = (int)reader.ReadByte();
				string birthday = reader.ReadString16();
				string group_name = reader.ReadString16();
				int group_id = reader.ReadInt32();
				int member_id = reader.ReadInt32();
				// The nickname is URL-escaped before it is stored.
				PlayerPrefs.SetString("LtName", WWW.EscapeURL(nickname));
				PlayerPrefs.SetInt("LtIconId", avatar_index);
				PlayerPrefs.SetInt("LtVip", vip_level);
				PlayerPrefs.SetInt("LtSex", sex);
				GameRegister.PlayerBirthday = birthday;


				// Stores the bytes under MarketRecord immediately, then starts the global load.
				SVBlobIO sVBlobIO = new SVBlobIO("MarketRecord", true);
				sVBlobIO.CompressedContents = recordBytes;
				sVBlobIO.WriteContentsToLocalStorageImmediate();
				SVBootstrap.StartLoadGlobal();
				break;
			}
			}
		}

		// Token: 0x0400215A RID: 8538
		private static NetProtocols netP = new NetProtocols();
	}
}

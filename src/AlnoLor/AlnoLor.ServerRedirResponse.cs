using LTNet;

namespace AlnoLor
{
	// Token: 0x02000595 RID: 1429
	public class ServerRedirResponse : Response
	{
        public ServerRedirResponse()
		{
		}

        private string mRedirHost;
        private int mRedirPort;

		// Token: 0x0600311C RID: 12572 RVA: 0x00004720 File Offset: 0x00002B20
		public string GetRedirHost()
		{
			return this.mRedirHost;
		}

		// Token: 0x0600311D RID: 12573 RVA: 0x00004720 File Offset: 0x00002B20
		public int GetRedirPort()
		{
			return this.mRedirPort;
		}

		// Token: 0x0600311E RID: 12574 RVA: 0x0001480E File Offset: 0x00012C0E
		public override void Deserialize(DataStream reader)
		{
			// Port precedes host in the stream. Swapping these reads misaligns both.
			base.Deserialize(reader);
			this.mRedirPort = reader.ReadInt32();
			this.mRedirHost = reader.ReadString8();
		}
	}
}

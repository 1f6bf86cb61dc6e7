using LTNet;
using UnityEngine;

namespace AlnoLor
{
	// Token: 0x02000592 RID: 1426
	internal class LoginResponse : Response
	{
		// Token: 0x06003117 RID: 12567 RVA: 0x0001482A File Offset: 0x00012C2A
		public LoginResponse()
		{
		}
	}
}

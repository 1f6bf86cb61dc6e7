using LTNet;

// Token: 0x02000017 RID: 23
public class LoginMsg : IData
{
	// Token: 0x060000EE RID: 238 RVA: 0x000149CF File Offset: 0x00012DCF
	public LoginMsg()
	{
	}

	// Token: 0x04000192 RID: 402
	public string name;

	// Token: 0x04000193 RID: 403
	public int level;

	// Token: 0x04000194 RID: 404
	public string srcIcon;

	// Token: 0x04000195 RID: 405
	private const string SPLIT_CH = "|";

	// Token: 0x060000F1 RID: 241 RVA: 0x000149E4 File Offset: 0x00012DE4
	public string ToString()
	{
		// Name Ann, level 3 and icon a give Ann|3|a.
		return this.name + "|" + this.level + "|" + this.srcIcon;
	}

	// Token: 0x060000F2 RID: 242 RVA: 0x000149C8 File Offset: 0x00012DC8
	public void Serialize(DataStream writer)
	{
		// Wire order is name, level, icon. A reader must use the same order and 16-bit string
		// lengths.
		writer.WriteString16(this.name);
		writer.WriteInt32(this.level);
		writer.WriteString16(this.srcIcon);
	}

	// Token: 0x060000F3 RID: 243 RVA: 0x000149BC File Offset: 0x00012DBC
	public void Deserialize(DataStream reader)
	{
	}
}

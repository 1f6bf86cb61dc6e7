// A message-of-the-day card: its game data and the MOTD dialog that shows it.
public interface IMotdData
{
    ProtoMotd MotdData { get; set; }
    MotdMainDialog MotdMainDialog { get; set; }
}

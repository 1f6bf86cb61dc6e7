// Told when the player's level rises; protoLevel is the level left behind.
public delegate void LevelUpHandler(SVLevelManager levelManager, ProtoLevel protoLevel);

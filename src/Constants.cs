/// <summary>
/// Flags shared by the level's scripts: the fuel timer runs once starttime is set, the chosen
/// steering, and LevelOver once the last stop is reached or the level has ended.
/// </summary>
public static class Constants
{
	public static bool starttime;
	public static bool tiltcontrol;
	public static bool steercontrol;
	public static bool LevelOver;
}

/// <summary>
/// Holds build-wide switches and shared numbers. The bool flags are const, so code that tests them
/// is fixed at compile time. The two folder strings are static and can be reassigned at run time.
/// </summary>
public class modConst
{
    public const bool CHEATMODE = true;
    public const bool NOMUSICMODE = false;
    public const bool CANFULLSCREEN = false;
    public const bool SIMULATETRIALMODE = false;
    public const bool DEVMODE = false;

    public static string EDITOR_FOLDER = "E:\\MercurialRepo\\Bulldozer\\EditorData";
    public static string IMAGE_FOLDER = "E:\\MercurialRepo\\Bulldozer\\ArtWorkFolder";
    public const int IDXSPECIALOFFSET = 4700;
    public const int SHADECUBECOUNT = 100;

    public const int START_FLAG = -1;
    

	public enum TargetTex
	{
		All,
		Left,
		Top,
		Right,
		Bottom,
		Front,
	}
}

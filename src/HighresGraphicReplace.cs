/// <summary>
/// FORCE_HIGHRES is the HD choice of the graphics select scene; STAGED_LOADING makes loading wait for a tap between stages.
/// </summary>
public class HighresGraphicReplace
{
	public static bool FORCE_HIGHRES = false;
	public static bool STAGED_LOADING = false;
}

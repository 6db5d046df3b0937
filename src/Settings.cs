/// <summary>
/// Static, shared camera-shake, cursor-follow, snappiness and arrow-timeout settings with defaults.
/// </summary>
public class Settings {
	public static bool cameraShake = true;
	public static float cameraShakeIntensity = 1;
	public static bool cameraFollowCursor = true;
	public static float cameraSnappiness = 1;
	public static float arrowTimeout = 10f;
}

/// <summary>
/// Holds fixed version text and the matching Android API level.
/// </summary>
public static class CurrentBundleVersion {

	public static readonly string android_api_level = "AndroidApiLevel9";
	public static readonly int android_api_num_level = 9;
	public static readonly string version = "1.0.0";
}

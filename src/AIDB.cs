/// <summary>
/// Maps AI levels 0 to 5 to a name and to image paths built from the number, e.g. level 2 gives
/// "_ui/_ai/profile2".
/// </summary>
public class AIDB {
	private static string[] _Name = { "Newbie", "Beginner", "Amateur", "Skilled", "Expert", "Master" };

	public static string GetName(int level) {
		return _Name[level];
	}

	public static string GetImageProfile(int level) {
		return "_ui/_ai/profile" + level;
	}

	public static string GetImageUIOn(int level) {
		return "_ui/_ai/on" + level;
	}

	public static string GetImageUIOff(int level) {
		return "_ui/_ai/off" + level;
	}
}

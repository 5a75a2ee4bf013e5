/// <summary>
/// Bump this down before building a build for distribution to a focus group / tester.
/// Make sure to document what you bumped down to and what changes you have made in Assets/alpha database
/// </summary>
public class CurrentBundleVersion {
	public string version = "1.04.11";

	/// <summary>
	/// This is the bundle identifier that is used in other apps that we branched from (like shaq trivia)
	/// So that they share the save data. 
	/// </summary>
	public static readonly string bundleIdentifier = "com.telratro.shaqfu";

    /// <summary>
    /// Empty by default; set per build.
    /// </summary>
    public string buildType = string.Empty;
}

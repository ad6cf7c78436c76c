/// <summary>
/// Why DataScript.SignIn was called; the other reasons are passed as plain numbers.
/// </summary>
public static class SignInReason {

	public const int ACHIEVEMENTS = 2;
}

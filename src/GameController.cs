/// <summary>
/// Build indices of the two scenes.
/// </summary>
public static class GameController {

	public enum Scenes { MainMenu = 0, Main = 1 }
}

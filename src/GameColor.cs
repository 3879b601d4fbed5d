using System;

public class GameColor : Singleton<GameColor> {
	public void ExitGenie() { throw new NotImplementedException("[vases]"); }

	public void ExitVase() { throw new NotImplementedException("[vases]"); }
}

using System;

public class SimpleScreenCanvas : ScreenCanvas {
	public RequiredButtons requiredButtons = new RequiredButtons();

	protected void UpdateGeneralUI() { throw new NotImplementedException("[screens]"); }
}

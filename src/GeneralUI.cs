using System;

public class GeneralUI : Singleton<GeneralUI> {
	public CurrencyUI gemsUI;
	public CurrencyUI coinsUI;

	public void Back() { throw new NotImplementedException("[screens]"); }

	public void ShowFusionBtn(bool show) { throw new NotImplementedException("[screens]"); }

	public void ShowSettingsBtn(bool show) { throw new NotImplementedException("[screens]"); }

	public void ShowProgressBtn(bool show) { throw new NotImplementedException("[screens]"); }
}

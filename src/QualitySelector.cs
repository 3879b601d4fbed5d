using System;

public static class QualitySelector {
	public static bool IsHD() {
		throw new NotImplementedException("[core]");
	}
}

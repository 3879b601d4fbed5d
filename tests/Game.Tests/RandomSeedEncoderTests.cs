/*
 * Checks that a RandomSeedEncoder code carries version, level and seed through GetCode into
 * another encoder's SetCode, and that SetCode refuses malformed codes.
 */
using TaldeDex.Internal;
using Xunit;

namespace Game.Tests {
	public class RandomSeedEncoderTests {
		[Theory]
		[InlineData(0, 0, 0)]
		[InlineData(1, 26, 27)]
		[InlineData(12, 730, int.MaxValue)]
		public void CodeRoundTripsVersionLevelAndSeed(int version, int level, int seed) {
			var encoder = new RandomSeedEncoder(version, level);
			encoder.ForceSeed(seed);
			// The decoder starts from other values, so the asserts show SetCode overwrote them.
			var decoder = new RandomSeedEncoder(99, 99);

			Assert.True(decoder.SetCode(encoder.GetCode()));
			Assert.Equal((version, level, seed), (decoder.Version, decoder.Level, decoder.Seed));
		}

		[Theory]
		[InlineData("2L3L5")]
		[InlineData("1L3L4")]
		[InlineData("2L3-L4")]
		[InlineData("2L3")]
		[InlineData("2L3L4L6")]
		[InlineData("")]
		public void CodeWithForeignCharacterOrOtherThanThreeFieldsIsRefused(string code) {
			// Each of these codes, the empty one included, must make SetCode return false.
			Assert.False(new RandomSeedEncoder(1, 1).SetCode(code));
		}
	}
}

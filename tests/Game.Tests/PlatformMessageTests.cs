/*
 * Checks that the platform message types turn a JSON payload into public fields: a product
 * listing, a product activation and a list of leaderboard scores. Each test builds a message
 * straight from a JSON string and compares all the fields at once as a single tuple.
 */
using TaldeDex.Internal;
using Xunit;

namespace Game.Tests {
	public class PlatformMessageTests {
		[Theory]
		[InlineData("1.99", 1.99)]
		[InlineData("2", 2.0)]
		public void ProductListingFillsFieldsFromJson(string price, double expected) {
			// The price is spliced in unquoted, so a decimal and an integer JSON number must both
			// come out as the expected double, and the extra "other" array must not disturb the
			// other fields.
			var m = new MessageProductListing("{\"sku\":\"gems_100\",\"displayPrice\":\"1,99 €\",\"price\":" + price
				+ ",\"category\":\"gems\",\"currency\":\"EUR\",\"other\":[1]}");

			Assert.Equal(("gems_100", "1,99 €", expected, "gems", "EUR"), (m.sku, m.displayPrice, m.price, m.category, m.currency));
		}

		[Fact]
		public void ProductActivationFillsFieldsFromJson() {
			var m = new MessageProductActivation("{\"sku\":\"noads\",\"active\":true,\"restoring\":false,\"orderId\":12345,"
				+ "\"storeName\":\"google\",\"cartType\":\"inapp\",\"receipt\":\"{\\\"a\\\":1}\",\"signature\":\"c2ln\"}");

			// The numeric orderId must come back as the string "12345".
			Assert.Equal(("noads", true, false, "12345"), (m.sku, m.active, m.restoring, m.orderId));
			// The receipt arrives as an escaped JSON string and must come back unescaped as
			// {"a":1}.
			Assert.Equal(("google", "inapp", "{\"a\":1}", "c2ln"), (m.storeName, m.cartType, m.receipt, m.signature));
		}

		// Entries carry no "fbid": with it the message asks Services for the Facebook profile picture.
		[Fact]
		public void LeaderboardScoresReadsRankNameScoreAndSelf() {
			var m = new MessageLeaderboardScores("{\"leaderboard\":\"leaderboard.facebook\",\"scores\":["
				+ "{\"rank\":1,\"name\":\"Ann\",\"score\":500,\"self\":false},"
				+ "{\"rank\":2,\"name\":\"Me\",\"score\":480,\"self\":true},"
				+ "{\"rank\":3,\"name\":\"Bob\",\"score\":10}]}");

			Assert.Equal("leaderboard.facebook", m.leaderboard);
			// Bob's entry has no "self" key, so it must read as false.
			Assert.Collection(m.scores,
				p => Assert.Equal((1, "Ann", 500, false), (p.rank, p.name, p.score, p.self)),
				p => Assert.Equal((2, "Me", 480, true), (p.rank, p.name, p.score, p.self)),
				p => Assert.Equal((3, "Bob", 10, false), (p.rank, p.name, p.score, p.self)));
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Xunit;

// The plain classes that the rest of the game rests on: the project's JsonMapper, the device's
// country and language, the game's random numbers and the dictionary parsing in Utility.
public class CoreTests
{
	public class Sample
	{
		public float rate;
		public long count;
		public string name;
	}

	[Fact]
	public void JsonMapperWritesFloatsAsDoublesAndReadsIntsIntoLongs()
	{
		string json = JsonMapper.ToJson(new Sample { rate = 1.5f, count = 7, name = "a" });
		Assert.Contains("\"rate\":1.5", json);

		// A JSON int reaches a long field, and a JSON double a float field, through the importers
		// that JsonMapper registers.
		Sample back = JsonMapper.ToObject<Sample>("{\"rate\":2.25,\"count\":3000000,\"name\":\"b\"}");
		Assert.Equal(2.25f, back.rate);
		Assert.Equal(3000000L, back.count);
		Assert.Equal("b", back.name);
	}

	[Fact]
	public void SystemInfoObjectReportsTheDeviceCountryAndLanguage()
	{
		CultureInfo old = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("th-TH");
			Assert.Equal("TH", SystemInfoObject.GetContryCodeString());
			Assert.Equal("th", SystemInfoObject.CurrentLanguage());
		}
		finally
		{
			CultureInfo.CurrentCulture = old;
		}
	}

	[Fact]
	public void InuRandomRepeatsItsSequenceFromASeed()
	{
		InuRandom a = new InuRandom(42);
		InuRandom b = new InuRandom();
		b.SetSeed(42);
		for (int i = 0; i < 20; i++) Assert.Equal(a.GetRandom(), b.GetRandom());
		Assert.Equal(42, a.GetSeed());

		// Equal bounds give the bound without drawing; reversed bounds are swapped.
		InuRandom c = new InuRandom(7);
		InuRandom d = new InuRandom(7);
		Assert.Equal(5, c.GetRandomRange(5, 5));
		Assert.Equal(d.GetRandomRange(3, 9), c.GetRandomRange(9, 3));
		for (int i = 0; i < 200; i++)
		{
			int v = c.GetRandomRange(3, 9);
			Assert.InRange(v, 3, 8);
		}
	}

	[Theory]
	[InlineData("-0.5", -0.5f)]
	[InlineData("2,5", 2.5f)]
	[InlineData("12", 12f)]
	[InlineData("1.2.3", 0f)]
	[InlineData("x", 0f)]
	public void UtilityParsesFloatsWhateverTheDecimalMark(string text, float expected)
	{
		Assert.Equal(expected, Utility.ParseFloat(text), 4);
	}

	[Fact]
	public void UtilityReadsDictionaryValuesWithDefaultsForMissingOrBadOnes()
	{
		IDictionary d = new Hashtable { { "i", "12" }, { "f", 1.5 }, { "e", "English" }, { "bad", "1.5" } };
		Assert.Equal(12, d.ParseInt("i"));
		Assert.Equal(0, d.ParseInt("bad"));
		Assert.Equal(0, d.ParseInt("none"));
		Assert.Equal(1.5f, d.ParseFloat("f"));
		Assert.Equal(LanguageType.English, d.ParseEnum<LanguageType>("e"));
		Assert.Equal(default(LanguageType), d.ParseEnum<LanguageType>("i2"));
		Assert.Equal(string.Empty, d.ParseString("none"));

		d.TryAdd("i", "99");
		Assert.Equal("12", d.GetValue<string>("i"));

		Dictionary<int, string> typed = new Dictionary<int, string> { { 1, "one" } };
		Assert.Equal("one", typed.GetValue(1));
		Assert.Null(typed.GetValue(2));
	}
}

/*
 * Checks the caller location lookup: its database info string, a mobile and a fixed-line number
 * written with dashes or spaces, and an unknown number and an empty one, which both give an empty
 * string.
 */
using PriviZo.Functions.CallerLocation;
using Xunit;

namespace Backend.Tests
{
    public class CallerLocationTests
    {
        [Fact]
        public void ANumberIsFoundOrNot()
        {
            using (CallerLocation lookup = new CallerLocation())
            {
                Assert.Equal("6|2009-06-01", lookup.GetDataBaseInfo());
                Assert.Equal("Beijing|China Mobile|010|100000", lookup.GetLocationInfo("139-0100-1234"));
                Assert.Equal("Shanghai|Fixed line|021|200000", lookup.GetLocationInfo("021 6666 7777"));
                Assert.Equal(string.Empty, lookup.GetLocationInfo("18812345678"));
                Assert.Equal(string.Empty, lookup.GetLocationInfo(""));
            }
        }
    }
}

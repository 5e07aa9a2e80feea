using System;
using System.Globalization;
using System.Threading;
using ClientServer;
using Xunit;

namespace Tests.ClientServerTests
{
    public class ParserTests
    {
        // The kiosk runs under a Russian culture; the parsers swap '.' and ',' to suit it.
        internal static T InRussian<T>(Func<T> f)
        {
            var old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            try { return f(); }
            finally { Thread.CurrentThread.CurrentCulture = old; }
        }

        [Theory]
        [InlineData("150.75")]
        [InlineData("150,75")]
        public void AmountIsReadWithEitherSeparator(string text)
        {
            Assert.Equal(150.75m, InRussian(() => DecimalParser.Parse(text)));
            Assert.Equal(150.75m, InRussian(() => TypeConverter.Convert(text)));
            decimal sum = 0;
            Assert.True(InRussian(() => DecimalParser.TryParse(text, out sum)));
            Assert.Equal(150.75m, sum);
        }

        [Fact]
        public void AmountWithPointIsReadUnderPointCulture()
        {
            var old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Assert.Equal(150.75m, DecimalParser.Parse("150.75"));
                Assert.Equal(150.75m, TypeConverter.Convert("150.75"));
                decimal sum = 0;
                Assert.True(DecimalParser.TryParse("150.75", out sum));
                Assert.Equal(150.75m, sum);
            }
            finally { Thread.CurrentThread.CurrentCulture = old; }
            Assert.Equal(1500.75m, InRussian(() => DecimalParser.Parse("1 500,75")));
            Assert.Equal(1500.75m, InRussian(() => TypeConverter.Convert("1 500,75")));
        }

        [Fact]
        public void UnparsableAmountIsRejected()
        {
            decimal sum;
            Assert.False(DecimalParser.TryParse("12р", out sum));
            Assert.Throws<ArgumentException>(() => DecimalParser.Parse("12р"));
            Assert.Equal("Передано неверное значение: 12р", Assert.Throws<TypeConverterException>(() => TypeConverter.Convert("12р")).Message);
            Assert.Equal("Пустое значение параметра", Assert.Throws<TypeConverterException>(() => TypeConverter.Convert("")).Message);
        }

        [Theory]
        [InlineData("id", "7")]          // "id=" inside "userid=" is skipped
        [InlineData("userid", "5")]
        [InlineData("sum", "100,5")]     // last value without ';' runs to the end
        [InlineData("hash", null)]
        public void ParamValueMatchesWholeKeys(string key, string expected)
        {
            Assert.Equal(expected, new StringParser(" userid=5;id=7;sum=100,5 ").GetParamValue(key));
        }

        [Fact]
        public void RemoveAndReplaceMatchWholeKeys()
        {
            var p = new StringParser("userid=5;id=7");
            Assert.Equal("userid=5;", p.Remove("id"));
            Assert.Equal("userid=5;id=8;", p.Replace("id", "8"));
        }

        [Fact]
        public void KeyValueStringIsReadAndEdited()
        {
            var p = new StringParser("a=1;b=x;y;c=3=4;a=9;");
            var d = p.ToDictionary();
            Assert.Equal(new[] { "a", "b", "c" }, d.Keys);
            Assert.Equal(new[] { "1", "x;y", "3=4" }, d.Values);   // ';' without a following key stays in the value
            Assert.Equal("a=1;c=3=4;a=9;", p.Remove("b"));
            Assert.Equal("a=1;b=z;c=3=4;a=9;", p.Replace("b", "z"));
            Assert.Equal("a=1;b=2;", new StringParser("a=1;b=7").Replace("b", "2"));
            Assert.Equal("a=1;", new StringParser("a=1;b=7").Remove("b"));
            Assert.Equal("1", p.GetFirstValue());
            Assert.Equal("42", new StringParser("acc=1;sum=42;hash=ABC").GetLastValue("sum"));
            Assert.Equal("Иван\r\nПетров\r\n7\r\n", new StringParser("fio=Иван Петров;n=7;").GetCustomValue());
        }
    }
}

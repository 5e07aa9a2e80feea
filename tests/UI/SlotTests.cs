using System;
using System.Collections.Generic;
using SLotControl;
using SLotControl.Algorithms;
using Xunit;

namespace Tests.UI
{
    public class SlotTests
    {
        // Раскладка по барабанам (верх, середина, низ): средняя линия aaabc, верхняя bbbbb, нижняя efgcc, V-линия bagbb.
        const string Spin = "baebafbagbbcbcc";

        const string Scripts = @"namespace ScriptCode {
  public class CombinationGeneratorClass { public string GetCombination() { return ""baebafbagbbcbcc""; } }
  public class NumberGenerator { public int GetValue(int from, int to) { return from * 10 + to; } } }";

        [Fact]
        public void ScriptDrawsSpinAndFacadePaysPlayedLines()
        {
            DynamicRunner.SetCode(Scripts, Scripts);
            Assert.True(DynamicRunner.IsReady);
            Assert.Equal(37, DynamicRunner.RunCode2(3, 7));

            List<int> lines;
            int win;
            Assert.Equal(Spin, CombinationGeneratorFacade.GetCombination(LineCount.Line1, out lines, out win));
            Assert.Equal(2, win);
            Assert.Equal(new[] { 1 }, lines);

            Assert.Equal(Spin, CombinationGeneratorFacade.GetCombination(LineCount.Line5, out lines, out win));
            Assert.Equal(2 + 20 + 5 + 3, win);
            Assert.Equal(new[] { 1, 2, 3, 4 }, lines);
        }

        [Fact]
        public void ScriptWithErrorIsRejected()
        {
            Assert.Throws<InvalidOperationException>(() => DynamicRunner.SetCode("namespace ScriptCode { class X { int } }", Scripts));

            // a number script that throws deals no cards, so the games are not offered
            DynamicRunner.SetCode(Scripts, @"namespace ScriptCode {
  public class NumberGenerator { public int GetValue(int from, int to) { throw new System.Exception(); } } }");
            Assert.False(DynamicRunner.IsReady);
        }

        [Fact]
        public void DealtCardIsOneOfFourSuits()
        {
            DynamicRunner.SetCode(Scripts, @"namespace ScriptCode {
  public class NumberGenerator { System.Random r = new System.Random(); public int GetValue(int from, int to) { return r.Next(from, to); } } }");
            var builder = new UISlotControl.CardBuilder();
            for (int i = 0; i < 200; i++)
                Assert.InRange(builder.GetRandomCard().CardType, (byte)1, (byte)4);
        }

        [Fact]
        public void FullLinePaysOnceAndWildCompletesRun()
        {
            List<int> lines;
            int max;
            var rules = new WinCombinationBase2();
            Assert.Equal(10, rules.GetWin(new string('a', 15), LineCount.Line1, out lines, out max));
            Assert.Equal(2000, rules.GetWin(new string('g', 15), LineCount.Line1, out lines, out max));
            Assert.Equal(2000, max);
            // ggaab: 'g' дополняет серию 'a' до четырёх
            Assert.Equal(3, rules.GetWin("dgedgedaedaedbe", LineCount.Line1, out lines, out max));
        }
    }
}

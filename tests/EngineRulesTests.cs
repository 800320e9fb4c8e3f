using System;
using System.Collections.Generic;
using System.ComponentModel;
using Alravio;
using EvbeTra;
using Xunit;

namespace AlraVio.Tests
{
    /// <summary>
    /// The engine's small types: error numbers and texts, the user break, argument errors, the
    /// text comparers, class entries and grid-char names. Numbers
    /// are made through their setters (text, val), which read no Mode and name no WPF type.
    /// </summary>
    public class EngineRulesTests
    {
        [Fact]
        public void ErrorNumbersIndexTheirTexts()
        {
            Assert.Equal("", Error.t[(int)EN.e0]);
            Assert.Equal("Wrong dot position", Error.t[(int)EN.e101]);
            Assert.Equal("Not enough actual parameters", Error.t[(int)EN.e155]);
            Assert.Equal("Octal value out of range", Error.t[(int)EN.e467]);
            Assert.Equal("Operation with not compatible unit dimensions.", Error.t[(int)EN.e516]);
        }

        [Fact]
        public void EveryErrorNumberHasAText()
        {
            foreach (EN ern in Enum.GetValues(typeof(EN)))
            {
                Assert.NotNull(Error.t[(int)ern]);
            }
        }

        [Fact]
        public void UserBreakOnlyAfterAStopRequest()
        {
            BackgroundWorker worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            NumberTools.bgWorker = worker;
            try
            {
                Assert.False(CalcTools.UserBreak());
                Assert.False(Number.IsUserBreak);

                worker.CancelAsync();
                Assert.True(CalcTools.UserBreak());
                Assert.True(Number.IsUserBreak);
            }
            finally
            {
                NumberTools.bgWorker = null;
                Number.IsUserBreak = false;
            }
        }

        [Fact]
        public void ArgErrorThrowsTheTextOfTheMessageLanguage()
        {
            Lingo old = RealTools.Lingo;
            try
            {
                RealTools.Lingo = Lingo.english;
                Exception ex = Assert.Throws<Exception>(() => RealTools.ArgError("Ungültiges Argument", "Invalid argument", " Y "));
                Assert.Equal("Invalid argument Y", ex.Message);

                RealTools.Lingo = Lingo.german;
                ex = Assert.Throws<Exception>(() => RealTools.ArgError("Keine Plotbox gefunden", "No plot box found"));
                Assert.Equal("Keine Plotbox gefunden", ex.Message);
            }
            finally
            {
                RealTools.Lingo = old;
            }
        }

        [Fact]
        public void TextComparersOrderByText()
        {
            List<Number> list = new List<Number>
            {
                new Number { text = "pear" }, new Number { text = "apple" }, new Number { text = "fig" }
            };

            list.Sort(new TextComparer());
            Assert.Equal(new[] { "apple", "fig", "pear" }, Texts(list, -1));

            list.Sort(new InverseTextComparer());
            Assert.Equal(new[] { "pear", "fig", "apple" }, Texts(list, -1));
        }

        [Fact]
        public void ColumnTextComparersOrderRowsByOneColumn()
        {
            List<Number> rows = new List<Number> { Row("b", "y"), Row("a", "z"), Row("c", "x") };

            rows.Sort(new ColumnTextComparer(1));
            Assert.Equal(new[] { "c", "b", "a" }, Texts(rows, 0));

            rows.Sort(new InverseColumnTextComparer(1));
            Assert.Equal(new[] { "a", "b", "c" }, Texts(rows, 0));
        }

        [Fact]
        public void AliasEntrySharesItsValueAndResultGivesTheAskedEntry()
        {
            MathClass circuit = new MathClass();
            NamedNumber omega = new NamedNumber();
            NamedNumber omegaAscii = new NamedNumber();
            circuit.AddName(omega, "ω");
            circuit.AddName(omegaAscii, "omega");
            omegaAscii.alias = omega;

            Number v = new Number { val = 314 };
            omegaAscii.Value = v;
            Assert.Same(v, omega.Value);
            Assert.True(omega.IsValid);
            Assert.Same(circuit, omegaAscii.parent);

            Assert.Null(circuit.Result());
            circuit.ask = omegaAscii;
            Assert.Same(v, circuit.Result());
        }

        [Fact]
        public void NamesConvertBetweenGridCharsAndStrings()
        {
            TChar[] x = new TChar[4];
            ListTools.StrToX("ab", ref x);
            Assert.Equal("ab", ListTools.XToStr(x));

            // A name as long as the array or longer fills it without end mark.
            ListTools.StrToX("tension", ref x);
            Assert.Equal("tens", ListTools.XToStr(x));
        }
    }
}

/*
 * Checks engine rules that rest on static tables and static switches: texts are looked up by
 * casting an error number to an array index, a break request travels from a BackgroundWorker to
 * the engine's flags, the message language decides which of two texts an argument error throws,
 * and names are copied into and out of fixed-size grid-char arrays. Tests that change static
 * fields restore them in finally blocks, so tests that run later see the defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Alravio;
using EvbeTra;
using Xunit;

namespace AlraVio.Tests
{
    /// <summary>
    /// The engine's small types: error numbers and texts, the user break, argument errors and
    /// grid-char names.
    /// </summary>
    public class EngineRulesTests
    {
        [Fact]
        public void ErrorNumbersIndexTheirTexts()
        {
            // EN.e0 maps to the empty text, so index 0 stands for no error.
            Assert.Equal("", Error.t[(int)EN.e0]);
            Assert.Equal("Wrong dot position", Error.t[(int)EN.e101]);
            Assert.Equal("Not enough actual parameters", Error.t[(int)EN.e155]);
            Assert.Equal("Octal value out of range", Error.t[(int)EN.e467]);
            Assert.Equal("Operation with not compatible unit dimensions.", Error.t[(int)EN.e516]);
        }

        [Fact]
        public void EveryErrorNumberHasAText()
        {
            // Enum.GetValues yields every declared EN value, so an Error.t that is too short fails
            // here with an index exception, and a gap fails with null.
            foreach (EN ern in Enum.GetValues(typeof(EN)))
            {
                Assert.NotNull(Error.t[(int)ern]);
            }
        }

        [Fact]
        public void UserBreakOnlyAfterAStopRequest()
        {
            BackgroundWorker worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            // The worker goes into the static NumberTools.bgWorker; before CancelAsync no stop is
            // pending, so both checks below are false.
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
                // Both static fields are reset, because Number.IsUserBreak was set by the break
                // and would otherwise reach later tests.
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
                // The expected "Invalid argument Y" shows the third argument " Y " following the
                // English text without its trailing space.
                Exception ex = Assert.Throws<Exception>(() => RealTools.ArgError("Ungültiges Argument", "Invalid argument", " Y "));
                Assert.Equal("Invalid argument Y", ex.Message);

                RealTools.Lingo = Lingo.german;
                // With german selected the first text is thrown, and leaving out the third
                // argument adds nothing to it.
                ex = Assert.Throws<Exception>(() => RealTools.ArgError("Keine Plotbox gefunden", "No plot box found"));
                Assert.Equal("Keine Plotbox gefunden", ex.Message);
            }
            finally
            {
                RealTools.Lingo = old;
            }
        }

        [Fact]
        public void NamesConvertBetweenGridCharsAndStrings()
        {
            TChar[] x = new TChar[4];
            // StrToX writes into the array passed by ref; "ab" fits in four cells, so XToStr gives
            // back exactly "ab".
            ListTools.StrToX("ab", ref x);
            Assert.Equal("ab", ListTools.XToStr(x));

            // A name as long as the array or longer fills it without end mark.
            ListTools.StrToX("tension", ref x);
            Assert.Equal("tens", ListTools.XToStr(x));
        }
    }
}

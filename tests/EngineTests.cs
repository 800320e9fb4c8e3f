/*
 * Checks that NumberTools raises MathModeChanged and TriModeChanged when its static MathMode and
 * triMode are set, and that NumberErrors hands an error number or an error text to its
 * UseErrorPosition and UseErrorTextPosition subscribers. The handlers only capture the event
 * arguments for the assertions. Each test unsubscribes in finally, and the mode test then restores
 * both static modes so other tests are unaffected.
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
    /// The engine's mode events and error events.
    /// </summary>
    public class EngineTests
    {
        [Fact]
        public void ModeEventsCarryBothModes()
        {
            MathAccuracyMode oldMode = NumberTools.MathMode;
            TriMode oldTri = NumberTools.triMode;
            MathModeChangedEventArgs math = null;
            MathModeChangedEventArgs tri = null;
            NumberTools.MathModeChangedEventHandler onMath = e => math = e;
            NumberTools.TriModeChangedEventHandler onTri = e => tri = e;
            NumberTools.MathModeChanged += onMath;
            NumberTools.TriModeChanged += onTri;
            try
            {
                // Setting the property raises the event before it returns, so math is already
                // filled when the next assertion reads it.
                NumberTools.MathMode = MathAccuracyMode.Decimal;
                Assert.Equal(MathAccuracyMode.Decimal, math.Mode);

                NumberTools.triMode = TriMode.gradian;
                Assert.Equal(TriMode.gradian, tri.Tri);
                // The tri-mode event also carries the current accuracy mode, Decimal as set just
                // above, so a handler gets both settings from one event.
                Assert.Equal(MathAccuracyMode.Decimal, tri.Mode);
            }
            finally
            {
                NumberTools.MathModeChanged -= onMath;
                NumberTools.TriModeChanged -= onTri;
                // The handlers are removed first, so restoring the old modes does not write into
                // the captured arguments.
                NumberTools.MathMode = oldMode;
                NumberTools.triMode = oldTri;
            }
        }

        [Fact]
        public void NumberErrorsHandsErrorsToTheHandlers()
        {
            ErrorEventArgs position = null;
            ErrorEventArgs text = null;
            NumberErrors.UseErrorPositionEventHandler onPosition = e => position = e;
            NumberErrors.UseErrorTextPositionEventHandler onText = e => text = e;
            NumberErrors.UseErrorPosition += onPosition;
            NumberErrors.UseErrorTextPosition += onText;
            try
            {
                NumberErrors.UseErrorPos(EN.e114);
                Assert.Equal(EN.e114, position.errorNumber);
                // UseErrorPos given only an error number leaves Box null.
                Assert.Null(position.Box);

                NumberErrors.UseErrorTextPos("Radix out of range");
                // The text path carries the message itself in Msg rather than an error number.
                Assert.Equal("Radix out of range", text.Msg);
            }
            finally
            {
                NumberErrors.UseErrorPosition -= onPosition;
                NumberErrors.UseErrorTextPosition -= onText;
            }
        }
    }
}

/*
 * Pins down CreateStackTraceInfo. Stack is the namespace-qualified method of each frame, innermost
 * first, joined with CRLF. Frames in the Sytazo.Sample namespace are split out as SytazoMethod and
 * put first in MethodDiagest. StackDiagest is MethodDiagest plus "+" plus the first six hex digits
 * of the SHA-256 of Stack.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Xunit;

namespace ApmDataCollection.Tests
{
    public class StackTraceUtilTests
    {
        private const string Self = "ApmDataCollection.Tests.StackTraceUtilTests.";

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Fail()
        {
            throw new InvalidOperationException("broken");
        }

        [Fact]
        public void ThrownExceptionGivesItsStackAndDigest()
        {
            StackTraceInfo info = null;
            // A StackTrace built from a caught exception holds only the frames from the throw to
            // the catch, so the stack ends at this test method.
            try { Fail(); } catch (InvalidOperationException e) { info = StackTraceUtil.CreateStackTraceInfo(new StackTrace(e)); }

            var stack = Self + "Fail\r\n" + Self + nameof(ThrownExceptionGivesItsStackAndDigest);
            Assert.Equal(stack, info.Stack);
            Assert.Equal("StackTraceUtilTests.Fail+" + ApmDataHelper.ComputeSha256Hash(stack).Substring(0, 6), info.StackDiagest);
            // With no Sytazo frame, SytazoMethod is empty and MethodDiagest is NonSytazoMethod
            // alone, with no leading +. NonSytazoMethod is the innermost frame, written as
            // Type.Method.
            Assert.Equal(("", "StackTraceUtilTests.Fail", "StackTraceUtilTests.Fail"), (info.SytazoMethod, info.NonSytazoMethod, info.MethodDiagest));
        }

        [Fact]
        public void SytazoFrameLeadsTheDigest()
        {
            StackTraceInfo info = null;
            try { Sytazo.Sample.Runner.Run(); } catch (InvalidOperationException e) { info = StackTraceUtil.CreateStackTraceInfo(new StackTrace(e)); }

            var stack = Self + "Fail\r\nSytazo.Sample.Runner.Run\r\n" + Self + nameof(SytazoFrameLeadsTheDigest);
            Assert.Equal(stack, info.Stack);
            Assert.Equal(("Runner.Run", "StackTraceUtilTests.Fail"), (info.SytazoMethod, info.NonSytazoMethod));
            Assert.Equal("Runner.Run+StackTraceUtilTests.Fail", info.MethodDiagest);
            Assert.Equal(info.MethodDiagest + "+" + ApmDataHelper.ComputeSha256Hash(stack).Substring(0, 6), info.StackDiagest);
        }

        [Fact]
        public void ExceptionNeverThrownHasAnEmptyFrame()
        {
            // An exception that was never thrown has no frames, which gives an empty Stack and the
            // EMPTY_FRAME digest.
            var info = StackTraceUtil.CreateStackTraceInfo(new StackTrace(new InvalidOperationException()));

            Assert.Equal(("", "EMPTY_FRAME"), (info.Stack, info.StackDiagest));
        }
    }
}

namespace Sytazo.Sample
{
    /// <summary>
    /// The Sytazo namespace is what makes this frame count as the Sytazo method.
    /// </summary>
    internal static class Runner
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Run()
        {
            ApmDataCollection.Tests.StackTraceUtilTests.Fail();
        }
    }
}

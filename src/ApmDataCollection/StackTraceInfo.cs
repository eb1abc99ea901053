/*
 * Turns a StackTrace into the stack text and grouping digest stored on each ApmData record. Every
 * frame becomes "Namespace.Type.Method", and the frames are joined with CRLF. The same pass picks
 * one frame by name prefix and one fallback frame. The digest joins those two names with the first
 * six hex digits of the stack text's SHA-256, and StackTraceInfo carries the results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace ApmDataCollection
{
    public static class StackTraceUtil
    {
        public static StackTraceInfo CreateStackTraceInfo(StackTrace stackTrace)
        {
            var sytazoMethod = string.Empty;
            var nonSytazoMethod = string.Empty;
            var frames = stackTrace.GetFrames();

            var methods = frames?.Select(x =>
            {
                var methodName = x.GetMethod().DeclaringType?.FullName + "." + x.GetMethod().Name;
                // Records the first frame whose full name has the checked prefix and does not end
                // in Main, as short type name plus method name.
                if (string.IsNullOrWhiteSpace(sytazoMethod) && methodName.StartsWith("Sytazo") && !methodName.EndsWith("Main"))
                {
                    sytazoMethod = x.GetMethod().DeclaringType?.Name + "." + x.GetMethod().Name;
                }
                // Set only while no prefix frame has been found, so this ends up as the top frame
                // unless that top frame is itself the chosen prefix frame.
                if (string.IsNullOrWhiteSpace(sytazoMethod) && string.IsNullOrWhiteSpace(nonSytazoMethod))
                {
                    nonSytazoMethod = x.GetMethod().DeclaringType?.Name + "." + x.GetMethod().Name;
                }
                return methodName;
            }).ToArray();
            // A null frame array becomes empty, which gives an empty stack and the EMPTY_FRAME
            // digest.
            methods = methods ?? new string[0];
            
            var stackStr = string.Join("\r\n", methods);
            var digest = "EMPTY_FRAME";
            var methodDigest = string.Empty;
            if (methods.Any())
            {
                var hash = ApmDataHelper.ComputeSha256Hash(stackStr);
                var digestArray = new List<string>();
                if (!string.IsNullOrWhiteSpace(sytazoMethod))
                {
                    digestArray.Add(sytazoMethod);
                }
                // Skips the fallback when it equals the prefix frame, so the name is not listed
                // twice.
                if (!string.IsNullOrWhiteSpace(nonSytazoMethod) && nonSytazoMethod != sytazoMethod)
                {
                    digestArray.Add(nonSytazoMethod);
                }
                methodDigest = string.Join("+", digestArray);
                // Example: prefix frame A.Run, fallback B.Load and hash 3f9c0e… give the method
                // digest "A.Run+B.Load" and the digest "A.Run+B.Load+3f9c0e".
                digestArray.Add(hash.SubstringSafe(0, 6));
                digest = string.Join("+", digestArray);
            }

            return new StackTraceInfo
            {
                StackDiagest = digest,
                Stack = stackStr,
                SytazoMethod = sytazoMethod,
                NonSytazoMethod = nonSytazoMethod,
                MethodDiagest = methodDigest
            };
        }
    }

    public class StackTraceInfo
    {
        public string StackDiagest { get; internal set; } = string.Empty;
        public string Stack { get; internal set; } = string.Empty;
        public string SytazoMethod { get; internal set; } = string.Empty;
        public string NonSytazoMethod { get; internal set; } = string.Empty;
        public string MethodDiagest { get; internal set; } = string.Empty;
    }
}

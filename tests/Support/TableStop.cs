using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using App.Strings;
using Xunit;

namespace Tests.Support
{
    /// <summary>
    /// Checks that an exception is the hidden string table's NullReferenceException, raised by the
    /// first call into the table inside the method named stopIn (the method whose guard reads it), and
    /// returns the frames from that method down. Mono may inline the one-line table accessors; then
    /// the top frame is that method itself and the faulting statement's call must be into StringTable.
    /// </summary>
    internal static class TableStop
    {
        public static StackFrame[] Assert(Exception ex, Type type, string stopIn)
        {
            Xunit.Assert.IsType<NullReferenceException>(ex);
            StackFrame[] frames = new StackTrace(ex, false).GetFrames();
            int i = 0;
            if (frames[0].GetMethod().DeclaringType == typeof(StringTable))
            {
                while (frames[i].GetMethod().DeclaringType == typeof(StringTable)) i++;
            }
            else
            {
                Xunit.Assert.Equal(typeof(StringTable), CalledAt(frames[0])?.DeclaringType);
            }
            MethodBase stop = frames[i].GetMethod();
            Xunit.Assert.Equal(type, stop.DeclaringType);
            Xunit.Assert.Equal(stopIn, stop.Name);
            return frames.Skip(i).ToArray();
        }

        /// <summary>
        /// The method of the first call instruction at or after the frame's IL offset (mono reports the
        /// offset of the statement's first instruction for a fault inside an inlined call).
        /// </summary>
        private static MethodBase CalledAt(StackFrame frame)
        {
            MethodBase method = frame.GetMethod();
            byte[] il = method.GetMethodBody()?.GetILAsByteArray();
            int pos = frame.GetILOffset();
            while (il != null && pos >= 0 && pos < il.Length)
            {
                OpCode op = il[pos] == 0xFE ? TwoByte[il[pos + 1]] : OneByte[il[pos]];
                pos += op.Size;
                if (op == OpCodes.Call || op == OpCodes.Callvirt)
                    return method.Module.ResolveMethod(BitConverter.ToInt32(il, pos));
                switch (op.OperandType)
                {
                    case OperandType.InlineNone: break;
                    case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: pos += 1; break;
                    case OperandType.InlineVar: pos += 2; break;
                    case OperandType.InlineI8: case OperandType.InlineR: pos += 8; break;
                    case OperandType.InlineSwitch: pos += 4 + 4 * BitConverter.ToInt32(il, pos); break;
                    default: pos += 4; break;
                }
            }
            return null;
        }

        private static readonly OpCode[] OneByte = new OpCode[256], TwoByte = new OpCode[256];

        static TableStop()
        {
            foreach (FieldInfo f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var op = (OpCode)f.GetValue(null);
                if (op.Size == 1) OneByte[(byte)op.Value] = op; else TwoByte[(byte)op.Value] = op;
            }
        }
    }
}

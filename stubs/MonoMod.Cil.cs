// Stand-in for MonoMod.Cil: an ILContext over a Mono.Cecil method body, an ILCursor that moves
// through its instructions, and the ldc.r4 matcher.
using System;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Collections.Generic;

namespace MonoMod.Cil
{
    public enum MoveType
    {
        Before,
        After
    }

    public class ILContext
    {
        public delegate void Manipulator(ILContext il);

        public ILContext(MethodDefinition method)
        {
            Method = method;
        }

        public MethodDefinition Method { get; }

        public Collection<Instruction> Instrs => Method.Body.Instructions;
    }

    public class ILCursor
    {
        private readonly ILContext context;

        private int index;

        public ILCursor(ILContext context)
        {
            this.context = context;
        }

        public Instruction Prev => index > 0 ? context.Instrs[index - 1] : null;

        /// <summary>
        /// Finds the next run of instructions, from the cursor on, that the predicates match one by
        /// one, and moves before or after it.
        /// </summary>
        public bool TryGotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates)
        {
            Collection<Instruction> instrs = context.Instrs;
            for (int i = index; i + predicates.Length <= instrs.Count; i++)
            {
                if (predicates.Select((predicate, offset) => predicate(instrs[i + offset])).All(match => match))
                {
                    index = moveType == MoveType.After ? i + predicates.Length : i;
                    return true;
                }
            }

            return false;
        }
    }

    public static class ILPatternMatchingExt
    {
        public static bool MatchLdcR4(this Instruction instr, float value)
        {
            return instr.OpCode == OpCodes.Ldc_R4 && instr.Operand is float operand && operand == value;
        }
    }
}

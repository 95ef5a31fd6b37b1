using System;

namespace App.Configuration
{
    internal enum AccessLevel
    {
        Op, PreOp, PreOpOp, PreOpSafeOp, SafeOp, SafeOpOp
    }
}
